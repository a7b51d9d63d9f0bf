/*
 * Opens the gate and reports completion at once; on the camera return the cinematic ends directly.
 */
using UnityEngine;

[System.Serializable]
public class Armjob_Room6GotItemCinematic : SimpleCinematic 
{
    public AnimatedGateController gateController;

	#region Controller Implementation

		public override void PlayAnimation()
		{
            gateController.OnOpen();

			OnAnimationCompleted();
		}

        public override void OnCameraReturned()
        {   
            // Ends the cinematic without calling base.OnCameraReturned.
            EndCinematic();
        }
        public override void EndCinematic()
        {
            base.EndCinematic();
        }

	#endregion
}
