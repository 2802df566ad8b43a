/*
 * Passes a page's enter and leave callbacks to a single plane. On entry it also hides the bar and
 * shows the KTplay button. Start deactivates the object after hooking up the page.
 */
using UnityEngine;

using RC.UI;

namespace RC2
{
	public class TournamentsTypePlaneGenerator : MonoBehaviour
	{
		[SerializeField] 
		private Page	page;
		// just one plane here
		[SerializeField]
		private BasePlane plane;
		
		void Start()
		{
			page.OnComeInStart = onComeInStart;
			page.OnGoOutStart = onGoOutStart;
			
			gameObject.SetActive(false);
		}
		
		private void onComeInStart()
		{
			BarController.Instance.gameObject.SetActive(false);
			KTplayButtonController.Show(this);
			plane.OnEnter();
		}
		
		private void onGoOutStart()
		{
			plane.OnExit();
		}
	}
}
