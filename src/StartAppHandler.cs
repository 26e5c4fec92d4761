using UnityEngine;
using StartApp;

/// <summary>
/// Keeps one rewarded video loaded and reports to callers whether it can play.
/// </summary>
public class StartAppHandler : MonoBehaviour , StartAppWrapper.VideoListener , StartAppWrapper.AdEventListener  {
	static StartAppHandler ins;
	public static StartAppHandler Ins{ get { return ins; } }

	bool videoAdReady = false;
	bool adLoadError = false;


	void Awake(){
		ins = GetComponent<StartAppHandler> ();
	}

	// Use this for initialization
	void Start () {
		StartAppWrapper.init();

		// setting video listener and loading the video advertisement
		StartAppWrapper.setVideoListener (this);
		StartAppWrapper.loadAd (StartAppWrapper.AdMode.REWARDED_VIDEO, this);
	}

	/// <summary>
	/// called when video ad ended
	/// </summary>
	public void onVideoCompleted() {
		DebugLayer.Ins.Log ("watched video");
	}


	/// <summary>
	/// call this method to play video ad
	/// </summary>
	public void StartVideo (System.Action<bool,bool> adStatCB)
	{
		if (this.videoAdReady == true) {
			StartAppWrapper.showAd ();
			// The shown video is used up; the next one is ready once its load is received.
			videoAdReady = false;
			StartAppWrapper.loadAd (StartApp.StartAppWrapper.AdMode.REWARDED_VIDEO, this);
			adStatCB (true,false);
		}
		else if(adLoadError == true){
			adStatCB (false,true);
		}
		else{
			adStatCB (false,false);
		}
	}

	void OnGUI(){
		StartAppWrapper.showSplash();	
	}

	public void onReceiveAd() {
		adLoadError = false;
		videoAdReady = true;
	}

	// failed to load video
	public void onFailedToReceiveAd() {
		adLoadError = true;
		videoAdReady = false;
	}
}
