/*
 * Receives controller navigation input: four directions, confirm, cancel, option, extra, start and
 * both bumpers.
 */
namespace Branevia.HorizonChase.UINavigation.Helper
{
	using UnityEngine;

	public interface INavListener
	{
		void OnNavUp();
		
		void OnNavDown();
		
		void OnNavLeft();
	
		void OnNavRight();
	
		void OnNavConfirm();
									
		void OnNavCancel();
	
		void OnNavOption();
	
		void OnNavExtra();
		
		void OnNavStart();
		
		void OnNavLeftBumper();
		
		void OnNavRightBumper();
	}
}
