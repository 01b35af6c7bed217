/*
 * Shows heroine charisma as a fraction of the shop's total, refreshing on enable and on every
 * change event while enabled.
 */
using UnityEngine;

public class Charisma : MonoBehaviour {
    public UIProgressBar progress;
    public UILabel       percent;

    void OnEnable ()
    {
        setCharisma(Singleton<ShopManager>.Instance.HeroineCharisma);
        ShopManager.OnHeroineCharismaChange += setCharisma;
    }
    void OnDisable ()
    {
        ShopManager.OnHeroineCharismaChange -= setCharisma;
    }
	
    public void setCharisma (int charisma)
    {
        // Example: 50 of 200 gives 0.25 and the label "25"; the label is capped at 100.
        float value = (float)charisma / (float)Singleton<ShopManager>.Instance.totalCharisma;
        if (progress != null) progress.value = value;
		percent.text = Mathf.Min(100, (int)(value * 100)).ToString();
    }
}
