/*
 * Fills each UI2DSprite with the same-index image from one asset bundle. The bundle is fetched in
 * Awake, and images load in Start or whenever loadImages is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class Manage2DSprite : MonoBehaviour {
	public BundleManager.BundleName bundleName;
	public string ResourceDir;
	public UI2DSprite[] sprite2d;
	public List<string> imageName;

	AssetBundle bundle;

	void Awake() {
		bundle = BundleManager.BundleLogic.getAssetBundle(this.bundleName);
	}

	void Start() {
		loadImages();
	}

	public void loadImages() {
		// Mismatched list sizes load nothing. Empty names leave their sprite untouched, and other
		// names get ".png" appended.
		if (this.sprite2d.Length != this.imageName.Count) return;

		for (int i = 0; i < this.imageName.Count; i++) {
			if (this.imageName[i] != string.Empty) {
				this.sprite2d[i].sprite2D = bundle.LoadAsset<Sprite>(this.imageName[i] + ".png");
			}
		}
	}
}
