/*
 * Base for camera states that run as coroutines through Perform: Enter places the camera, the
 * Update enumerator drives the state step by step, and Exit reports the end. Init must be called
 * before Perform because Enter reads camera and CurrentDistance. Enter also reads the
 * InspectorCameraStates instance for the default angle. CompleteBefore ends a state early; it
 * fires the finished action but skips the finishedCameraManager callback, which only a normal end
 * reports.
 */
using System.Collections;
using UnityEngine;

namespace CameraTBS
{
    public abstract class CameraState
    {
        /// <summary>
        /// Null references leave the earlier value in place, so a reused state can be
        /// re-initialised with only a new distance and angle, which are overwritten on every call.
        /// </summary>
        public void Init(Transform focus, Camera camera, Camera virtualCamera, float distance, Vector3 currentEulerAngle, System.Action<CameraState> finished)
        {
            if (focus != null)
                this.focus = focus;

            if (camera != null)
                this.camera = camera;

            if (finished != null)
                this.finishedCameraManager = finished;

            if (virtualCamera != null)
                this.virtualCamera = virtualCamera;

            CurrentDistance = distance;
            CurrentEulerAngle = currentEulerAngle;
        }

        public Transform focus { get; protected set; }
        public Camera camera { get; protected set; }
        public Camera virtualCamera { get; protected set; }

        /// <summary>
        /// Distance from the camera to the focus.
        /// </summary>
        public float CurrentDistance { get; protected set; }

        /// <summary>
        /// eulerAngle
        /// </summary>
        public Vector3 CurrentEulerAngle { get; protected set; }

        /// <summary>
        /// It calls the event when this state is finished.
        /// </summary>
        protected System.Action<CameraState> finishedCameraManager { get; private set; }

        /// <summary>
        /// It calls the event when this state is finished.
        /// </summary>
        public System.Action finished { get; set; }

        protected PerformProgress progress;
        protected bool completeBefore;

        /// <summary>
        /// Get the local camera position for the given distance to the focus.
        /// </summary>
        protected Vector3 GetCameraPosition(float distance)
        {
            float y = distance / -2f;
            return new Vector3(y, distance, y);
        }

        public virtual void Enter() 
        {
            completeBefore = false;

            // For distance 8 the camera sits at local (-4, 8, -4) under the focus.
            camera.transform.localPosition = GetCameraPosition(CurrentDistance);
            camera.transform.localRotation = Quaternion.Euler(InspectorCameraStates.instance.defaultStateCameraAngle.desiredAngle);
        }

        public virtual IEnumerator Update()
        {
            yield break;
        }

        public virtual void Exit() 
        { 
            if (finished != null)
                finished();

            // After an early completion the manager callback is skipped, so only the finished
            // action hears about it.
            if(completeBefore == false)
            if (finishedCameraManager != null)
                finishedCameraManager(this);
        }

        public IEnumerator Perform()
        {
            progress = PerformProgress.Enter;
            Enter();
            IEnumerator enumerator = null;

            enumerator = Update();

            // Each yielded value is passed through, so a derived Update can wait on frames or
            // other yield instructions.
            while (enumerator.MoveNext())
            {
                progress = PerformProgress.Update;
                yield return enumerator.Current;
            }

            // CompleteBefore has already called Exit in that case, and this check keeps it from
            // running a second time.
            if (completeBefore == false)
            {
                progress = PerformProgress.Exit;
                Exit();
            }
        }

        public virtual void CompleteBefore()
        {
            if (progress  != PerformProgress.Exit)
            {
                progress = PerformProgress.Exit;
                completeBefore = true;
                Exit();
            }
        }

        public virtual void LateUpdate() { }
        public virtual void FixedUpdate(GameObject gameObject) { }
    }
}
