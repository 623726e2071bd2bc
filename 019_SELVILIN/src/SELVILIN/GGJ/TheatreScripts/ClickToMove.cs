/*
 * Each frame, casts a ray from the camera through the mouse position and moves a cursor object to
 * whatever the ray hits. On a left click, it passes the clicked object's position to
 * PlayerCharacterController.SetMoove. The UI check that would skip all of this returns false here.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace SELVILIN.GGJ.TheatreScripts
{
    [RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
    public class ClickToMove : MonoBehaviour
    {
        private UnityEngine.AI.NavMeshAgent _agent;
        private UnityEngine.AI.NavMeshObstacle _obstacle;
        public Animator _animator;
        public Camera _cam;
        public GUIActionButtons guiActionButtons;

        private PlayerCharacterController _playerCharacterController;


        public GameObject mouseClickCursor;

        private void Awake()
        {
            _agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
            _obstacle = GetComponent<UnityEngine.AI.NavMeshObstacle>();
            _playerCharacterController = GetComponent<PlayerCharacterController>();
        }

        void Update()
        {
            if (IsPointerOverInteractableUI())
                return;

            Vector3 mousePos = Mouse.current.position.ReadValue();
            Ray ray = _cam.ScreenPointToRay(mousePos);

            Debug.DrawRay(ray.origin, ray.direction * 100f, Color.green);

            // Create a RaycastHit variable to store information about what was hit by the ray
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
                mouseClickCursor.transform.position = hit.transform.position;

            // cast the ray if we click with the left mouse button
            RaycastHit hitObject;
            // A separate raycast is made for the click, using a freshly read mouse position.
            if (Mouse.current.leftButton.wasPressedThisFrame && Physics.Raycast(_cam.ScreenPointToRay(Mouse.current.position.ReadValue()), out hitObject))
            {
                GameObject playerGameObj = GameObject.FindGameObjectWithTag("MainCamera");

                _playerCharacterController.SetMoove(hitObject.transform.position);
            }
        }

        /// <summary>
        /// Returns false, so Update never exits early.
        /// </summary>
        private bool IsPointerOverInteractableUI()
        {
            return false;
        }
    }
}
