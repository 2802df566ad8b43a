/*
 * Completes a trophy task when the car's reported mileage reaches targetMileage during a running
 * game on the level whose ID equals levelNameForFinish cast to int.
 */
using UnityEngine;

namespace RC.DataItem {
	public class TrTskSetMeterOnPlanet : BaseTrophyTask {
		[SerializeField] float targetMileage;
		[SerializeField] Level.Level.LevelName levelNameForFinish;


		public override void ConnectToEvents()
		{
			// Guard keeps a repeat call from adding the mileage handler twice.
			if( connected ) return;
			
			base.ConnectToEvents();
			CarBlackBox.MileageChangeAction += mileageChangeReaction;
		}

		public override void DisconnectEvents()
		{
			base.DisconnectEvents();
			CarBlackBox.MileageChangeAction -= mileageChangeReaction;
		}

		void mileageChangeReaction( float mileage )
		{
			if( CoreData.gameState == CoreData.GameState.gameRuning && CoreData.CurrentLevel != null && CoreData.CurrentLevel.levelID == (int)levelNameForFinish )
				if( mileage >= targetMileage ) completeTask();
		}
	}
}
