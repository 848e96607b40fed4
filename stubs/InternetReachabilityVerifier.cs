// Replacement for the InternetReachabilityVerifier plug-in: requests NET_CHECK_URL every few seconds
// of game time; the status is NetVerified while it answers, otherwise Offline (unset) or Error.
using System;
using System.Collections;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour {
	public enum Status { Offline, PendingVerification, Error, NetVerified }
	public delegate void StatusChangedDelegate(Status newStatus);

	public static InternetReachabilityVerifier Instance;
	public StatusChangedDelegate statusChangedDelegate;
	public float checkInterval = 3f;
	Status current = Status.PendingVerification;

	public Status status {
		get => current;
		private set {
			if (current == value) return;
			current = value;
			statusChangedDelegate?.Invoke(value);
		}
	}

	void Awake() {
		if (Instance) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start() {
		StartCoroutine(Verify());
	}

	IEnumerator Verify() {
		while (true) {
			string url = Environment.GetEnvironmentVariable("NET_CHECK_URL");
			if (string.IsNullOrEmpty(url)) {
				status = Status.Offline;
			} else {
				var check = new WWW(url);
				yield return check;
				status = check.error == null ? Status.NetVerified : Status.Error;
			}
			yield return new WaitForSeconds(checkInterval);
		}
	}
}
