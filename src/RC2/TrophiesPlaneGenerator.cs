/*
 * Builds one scrollable plane per trophy, in order of each trophy's Position, and shows the
 * visible planes one by one when the page is entered. preGenerationInitialize collects the sorted
 * ids and the plane counts. setContentOfPlane fills a plane by its index. postGenerationInitialize
 * hooks up the page and leaves only the visible range active. Open and Close then act on the
 * planes from LeftVisiblePlane to RightVisiblePlane inclusive.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RC;
using RC.DataItem;

namespace RC2
{
	public class TrophiesPlaneGenerator : PlaneGenerator<TrophyPlane>
	{
		#region SerializeFields
		[Header("TrophyPlaneGenerator")]
		[SerializeField]
		private Page page;
		
		[SerializeField] private float startPauseTime;
		[SerializeField] private float intervalTime;
		#endregion
		#region privateFields
		private List<int> trophiesId = new List<int>();
		#endregion
		#region Singleton
		private static TrophiesPlaneGenerator _instance;
		public static TrophiesPlaneGenerator Instance
		{
			get
			{
				return RC2Utill.GetInstance<TrophiesPlaneGenerator>( ref _instance );
			}
		}
		#endregion
		#region scollPosition
		/// <summary>
		/// This field is static, so the scroll position outlives this instance. saveScrollPosition
		/// gets it together with a setter that writes it back.
		/// </summary>
		private static float oldScollPosition = 0f;
		#endregion

		protected override void preGenerationInitialize()
		{
			_instance = this;
			// Trophies id collect and sort by position
			Dictionary<int, TrophyData> allTropies = CoreDataShop.AllTrophies;
			// Ids are added in ascending Position order, so plane index i shows the trophy stored
			// at trophiesId[i].
			foreach (KeyValuePair<int, TrophyData> t in allTropies.OrderBy(key => key.Value.Position))
			{
				trophiesId.Add(t.Key);
			}

			// planes
			numberOfPlanes = trophiesId.Count;
			numberOfDotPage = trophiesId.Count;
			
			calculateMaximumVisibleArea();
			saveScrollPosition(oldScollPosition, x => oldScollPosition = x);
		}

		protected override void postGenerationInitialize() 
		{
			page.OnComeInStart = comeInThisPage;
			page.OnGoOutStart = Close;
			
			// visible off
			for (int i = 0; i < planes.Count; i++)
			{
				// All planes are hidden first, and then only the visible range is turned back on.
				planes[i].gameObject.SetActive(false);
			}
			
			// visible on
			for (int i = scrollManager.LeftVisiblePlane; i <= scrollManager.RightVisiblePlane; i++)
			{
				planes[i].gameObject.SetActive(true);
			}
		}

		protected override void setContentOfPlane(TrophyPlane plane, int index)
		{
			// CheckState is called before the plane reads the trophy's data.
			CoreDataShop.AllTrophies[trophiesId[index]].CheckState();
			plane.name = CoreDataShop.AllTrophies[trophiesId[index]].Name; 
			plane.SetContent(CoreDataShop.AllTrophies[trophiesId[index]]);
		}
		
		public void Open()
		{
			StartCoroutine(open());
		}
		
		private IEnumerator open() 
		{
			for (int i = scrollManager.LeftVisiblePlane; i <= scrollManager.RightVisiblePlane; i++)
			{
				planes[i].gameObject.SetActive(false);
			}
			
			// The visible planes reappear one after another. With a 0.5 s pause and a 0.1 s
			// interval, three planes appear at 0.5, 0.6 and 0.7 s.
			yield return new WaitForSeconds(startPauseTime);
			for (int i = scrollManager.LeftVisiblePlane; i <= scrollManager.RightVisiblePlane; i++)
			{
				planes[i].gameObject.SetActive(true);
				planes[i].OnEnter();
				yield return new WaitForSeconds(intervalTime);
			}
		}
	
		public void Close()
		{
			for (int i = scrollManager.LeftVisiblePlane; i <= scrollManager.RightVisiblePlane; i++)
			{
				planes[i].OnExit();
			}
		}
		
		private void comeInThisPage() 
		{
			BarController.Show(this);
			KTplayButtonController.Show(this);
			
			Open();
		}
	}
}
