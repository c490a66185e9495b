using UnityEngine;

namespace Complete
{
    public class UIDirectionControl : MonoBehaviour
    {
        // This class is used to make sure world space UI
        // elements such as the health bar face the correct direction.


        public bool m_UseRelativeRotation = true;           // Use relative rotation should be used for this gameobject?


        private Quaternion m_RelativeRotation;              // The local rotatation at the start of the scene.


        private void Start()
        {
            // Store the local rotation of the UI at the start of the scene.
            m_RelativeRotation = transform.parent.localRotation;
        }


        private void Update()
        {
            if (m_UseRelativeRotation)
            {
                // Each frame the world rotation is overwritten with the parent's starting local
                // rotation, so later turns of the tank do not rotate this element.
                transform.rotation = m_RelativeRotation;
            }
        }
    }
}
