/*
 * Completes a trophy task once CarBlackBox.speed reaches TargetSpeed while the game is running,
 * checked on each speed-change event.
 */
using UnityEngine;

namespace RC.DataItem {
    public class TrTskSetSpeed : BaseTrophyTask
    {
        [SerializeField] float TargetSpeed;

			
		public override void ConnectToEvents()
		{
			if( connected ) return;

			base.ConnectToEvents();
			CarBlackBox.speedWasChanged += speedWasChangedReaction;
		}

		void speedWasChangedReaction()
		{
			if( CoreData.gameState == CoreData.GameState.gameRuning )
				if( CarBlackBox.speed >= TargetSpeed ) completeTask();
		}

		public override void DisconnectEvents()
		{
			// Skips unsubscribing when not connected, mirroring the connect guard.
			if( !connected ) return;

			base.DisconnectEvents();
			CarBlackBox.speedWasChanged -= speedWasChangedReaction;
		}
    }
}
