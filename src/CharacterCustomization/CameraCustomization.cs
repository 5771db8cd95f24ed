using UnityEngine;

namespace CharacterCustomization
{
    /// <summary>
    /// Camera of the customization screens. Active shows or hides its object; while enabled it
    /// moves each frame towards the view point of the part that Target names.
    /// </summary>
    public class CameraCustomization : MonoBehaviour
    {
        public Transform bodyPoint;
        public Transform headPoint;
        public float speed = 5f;

        public CameraCustomizationTarget Target { get; set; }

        public bool Active
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        private void LateUpdate()
        {
            Transform point = Target == CameraCustomizationTarget.Head ? headPoint : bodyPoint;
            transform.position = Vector3.Lerp(transform.position, point.position, speed * Time.deltaTime);
            transform.rotation = Quaternion.Slerp(transform.rotation, point.rotation, speed * Time.deltaTime);
        }
    }
}
