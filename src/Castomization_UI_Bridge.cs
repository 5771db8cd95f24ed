/*
 * Scene-wide access point for the customization models, camera and turntable objects. Awake keeps
 * the first instance in the static field and destroys the GameObject of any later copy.
 */
using CharacterCustomization;
using UnityEngine;


    public class Castomization_UI_Bridge : MonoBehaviour
    {
        public GameObject womanGO;
        public GameObject manGO;

        public CameraCustomization cameraCustomization;
        public GameObject turnTable;
        public GameObject direction;
        public GameObject shotCamera;

        public static Castomization_UI_Bridge instance = null;

        private void Awake()
        {
            if (instance == null) instance = this;
            else Destroy(gameObject);
        }
    }
