[System.Serializable]
public partial class SplashScreenManager : UnityEngine.MonoBehaviour {
    public float fadeRate;
    public int fadeDelayLength;
    public int fadeDelay;
    public bool fadeHold;
    public bool fadeOut;
    public bool fadeIn;
    public UnityEngine.Texture2D[] introLogos;
    public int currentLogo;
    public string nextLevel;
    public int fullPageAdFrequency;
    public int BannerLoadingCount;
    public SplashScreenManager() {
        fadeRate = 0.02f;
        // Counted in Update calls, so the hold lasts 600 frames, not seconds.
        fadeDelayLength = 600;
        nextLevel = string.Empty;
        fullPageAdFrequency = 3;
        // Frames to wait before the next scene starts loading. Awake raises it to 30 when a
        // full-page ad is requested.
        BannerLoadingCount = 10;
    }
    public virtual void Awake() {
        // Alpha starts at 0 and fadeIn is set, so Update's first branch fades the first logo in.
        if (introLogos.Length > 0) this.guiTexture.texture = introLogos[0];
        UnityEngine.Color c = this.guiTexture.color;
        c.a = 0;
        this.guiTexture.color = c;
        this.fadeIn = true;
        UnityEngine.GameObject go = UnityEngine.GameObject.Find("TapjoyHelpers");
        // Ad loading and the session counter run only when InitTapjoy returns true.
        if (((TapjoyHelpers)go.GetComponent(typeof(TapjoyHelpers))).InitTapjoy()) {
            // CheckAndSetBannerAd is called first, so its counter advances even on the first
            // session. The full-page ad itself needs TotalPlaySessions above 0, which rules out
            // the first session.
            if (this.CheckAndSetBannerAd() && UnityEngine.PlayerPrefs.GetInt("TotalPlaySessions") > 0) {
                UnityEngine.MonoBehaviour.print("Loading Tapjoy fullpage banner");
                ((TapjoyHelpers)go.GetComponent(typeof(TapjoyHelpers))).LoadFullPageAd();
                BannerLoadingCount = 30;
            } else UnityEngine.MonoBehaviour.print("Tapjoy banner already displayed today");
            ((TapjoyHelpers)go.GetComponent(typeof(TapjoyHelpers))).LoadBannerAds(0, 0, false);
            // Incremented after the check above, so it counts the sessions before this one.
            UnityEngine.PlayerPrefs.SetInt("TotalPlaySessions", UnityEngine.PlayerPrefs.GetInt("TotalPlaySessions", 0) + 1);
            UnityEngine.PlayerPrefs.Save();
        }
    }
    public virtual bool CheckAndSetBannerAd() {
        // A missing key reads as 0, so the first call ever returns true.
        int instance_count = UnityEngine.PlayerPrefs.GetInt("TapjoyFullAdInstanceCount");
        // Cycles the stored count. With frequency 3, the stored values go 0 to 1 (true), 1 to 2, 2
        // to 3, then 3 resets to 0 to 1 (true), so every third call returns true.
        if (instance_count >= this.fullPageAdFrequency) instance_count = 0;
        UnityEngine.PlayerPrefs.SetInt("TapjoyFullAdInstanceCount", instance_count + 1);
        return instance_count == 0;
    }
    public virtual void Update() {
        // Loading runs on its own frame countdown, independent of the fades. isLoadingLevel stops
        // LoadLevelAsync from being called again every frame.
        if (this.BannerLoadingCount > 0) this.BannerLoadingCount--; else if (!UnityEngine.Application.isLoadingLevel) UnityEngine.Application.LoadLevelAsync(nextLevel);
        UnityEngine.Color c;
        // Fade-in takes fadeRate per frame up to half alpha. At 0.02 that is 25 frames.
        if (!(this.guiTexture.color.a >= 0.5f) && fadeIn) {
            c = this.guiTexture.color;
            c.a += fadeRate;
            this.guiTexture.color = c;
            if (!(this.guiTexture.color.a < 0.5f)) {
                fadeIn = false;
                c = this.guiTexture.color;
                // Clamps the overshoot so alpha rests at exactly 0.5 during the hold.
                c.a = 0.5f;
                this.guiTexture.color = c;
                fadeHold = true;
            }
        } else if (!(this.guiTexture.color.a <= 0) && fadeOut) {
            c = this.guiTexture.color;
            c.a -= fadeRate;
            this.guiTexture.color = c;
            if (!(this.guiTexture.color.a > 0)) {
                fadeOut = false;
                c = this.guiTexture.color;
                c.a = 0;
                this.guiTexture.color = c;
                // Advances to the next logo once this one is fully transparent, then swaps the
                // texture and fades back in.
                currentLogo++;
                if (currentLogo >= introLogos.Length) currentLogo = 0; else {
                    this.guiTexture.texture = introLogos[currentLogo];
                    fadeIn = true;
                }
            }
        } else if (fadeHold) {
            fadeDelay++;
            // On the last logo the hold ends without setting fadeOut, so it stays at half alpha
            // until the scene changes. An empty array also ends here, since 0 >= -1.
            if (fadeDelay >= fadeDelayLength) if (currentLogo >= introLogos.Length - 1) {
                fadeDelay = 0;
                fadeHold = false;
            } else {
                fadeDelay = 0;
                fadeHold = false;
                fadeOut = true;
            }
        }
    }
}
