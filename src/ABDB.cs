/*
 * Describes downloadable asset bundles and fetches them through Unity's cache. Each ABHolder picks
 * a per-platform path, waits for Caching to be ready, then loads or downloads the bundle at
 * ABVersion and reports progress through its flags, while ABDB only holds the list that
 * Controller.GetAssetBundle searches by Bundle value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ABHolder {

	// AB Qualities
	public string ABName;
	public int ABVersion;
	public Controller.Bundle ABBundle;

	// URLs
	public string ABPathPC;
	public string ABPathAndroid;
	public string ABPathIOS;

	// AB Processing
	public AssetBundle assetBundle;
	public bool ABDownloading;
	public bool ABReady;
	public WWW ABwww;
	public bool ABError;

	// Asset Bundle Size estimate
	public double ABEstimateMB;

	public IEnumerator DownloadAndCache() {

		string bundleLink;

		// Platforms other than Windows and iPhone, including other editors, fall back to the
		// Android path.
		switch (Application.platform){
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.WindowsPlayer:
				bundleLink = ABPathPC;
			break;
			case RuntimePlatform.Android:
				bundleLink = ABPathAndroid;
			break;
			case RuntimePlatform.IPhonePlayer:
				bundleLink = ABPathIOS;
			break;
			default:
				bundleLink = ABPathAndroid;
				break;
		}

		ABDownloading = true;
		ABError = false;
		while (!Caching.ready) {
			yield return null;
		}
		
		using (ABwww = WWW.LoadFromCacheOrDownload(bundleLink, ABVersion)) {
			yield return ABwww;
			// On error, assetBundle is not assigned and ABReady keeps whatever value it had.
			if (ABwww.error != null) {
				ABDownloading = false;
				ABError = true;
				yield break;
			}
			ABDownloading = false;
			assetBundle = ABwww.assetBundle;
			ABReady = true;
		}

	}

}

public class ABDB : MonoBehaviour {

	public List<ABHolder> assetBundles = new List<ABHolder>();

}
