/*
 * Shows the stored gold total with group separators, for example 12345 as "12,345". It reads the
 * data table when enabled and follows GoldManager's gold event only while enabled.
 */
using UnityEngine;
using SA.Common.Pattern;

public class GoldBar : MonoBehaviour {

    public UILabel GoldLabel;
	
	void OnEnable ()
    {
        setGoldUI(Singleton<DataTable>.Instance.Gold);
        GoldManager.goldUIset += setGoldUI;
	}
	
    void OnDisable()
    {
        GoldManager.goldUIset -= setGoldUI;
    }

    public void setGoldUI(int gold)
    {
        GoldLabel.text = gold.ToString("N0");
    }

    public void chargeBtnClick()
    {
        MasterPopUpManager.Instance.ChargePopOpen();
        AudioController.Play("e_button");
    }
}
