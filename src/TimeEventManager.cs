using UnityEngine;

/// <summary>
/// The room's time event: its popup shows on each visit until the player ticks it off, and the tick
/// holds only for the server day it was made on.
/// </summary>
public class TimeEventManager : Singleton<TimeEventManager> {

	public void CheckEvent() {
		// As MainManager.dailyEventCheck: a new day by server time clears the tick.
		if (Singleton<TimeManager>.Instance.isSuccess) {
			System.DateTime now = Singleton<TimeManager>.Instance.Now;
			if (now.DayOfYear != Singleton<DataTable>.Instance.EventLastTime.DayOfYear) {
				Singleton<DataTable>.Instance.IsEventCheck = false;
				Singleton<DataTable>.Instance.EventLastTime = now;
			}
		}

		if (!Singleton<DataTable>.Instance.IsEventCheck) {
			Singleton<MasterPopUpManager>.Instance.TimeEventPopUpOpen ();
		}
	}
}
