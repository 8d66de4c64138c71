/*
 * Plays clips on a pool of 16 AudioSource channels on one persistent object, and fades each
 * channel's volume over time. A channel is picked as the first one that is idle; its index is
 * returned to callers so they can fade or stop it later, and −1 means nothing was played. Update
 * blends each channel from oldVolume to newVolume over transitionTime, starting at
 * transitionStart, and stops any channel that has faded to zero. PlaySound and PlayMusic play only
 * when the matching GameManager flag is on.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	
	/// <summary>
	/// Reuses a scene object named SoundManager or creates one that also carries an AudioListener;
	/// Instance returns its component.
	/// </summary>
	static SoundManager()
        {
		// I give the sound manager my own object if it doesn't already have one, in case some of my scripts are actually on a prefab
		GameObject go = GameObject.Find("SoundManager");
        if (go == null)
        {
			go = new GameObject("SoundManager", typeof(SoundManager));
			go.AddComponent(typeof(AudioListener));
		}
		instance = go.GetComponent<SoundManager>();
	}
	
	public static SoundManager Instance {
        get { return instance; }
	}
	

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        sources = new AudioSource[16];
        for (int i = 0; i < sources.Length; i++)
        {
            sources[i] = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        }
        oldVolume = new float[sources.Length];
        newVolume = new float[sources.Length];
        transitionStart = new float[sources.Length];
        transitionTime = new float[sources.Length];
        for (int i = 0; i < sources.Length; i++)
        {
            oldVolume[i] = 1f;
            newVolume[i] = 1f;
            transitionStart[i] = 0f;
            // A tiny time instead of zero keeps the Update division defined and makes the first
            // blend complete at once.
            transitionTime[i] = 0.00001f;
        }
    }

	
	void Update () {
		for(int i = 0; i < sources.Length; i++)
        {
			// Example: SetVolume(i, 0, 0.5) at time 10 from volume 1 gives 0.5 at 10.25 and 0 at
			// 10.5, and the channel is then stopped.
			sources[i].volume = Mathf.Lerp(oldVolume[i], newVolume[i], Mathf.Min(1f, (Time.time - transitionStart[i]) / transitionTime[i]));
			if (newVolume[i] <= 0f && sources[i].volume <= 0f && sources[i].isPlaying)
            {
				sources[i].Stop();
			}
		}
	}
	
	void OnLevelWasLoaded(int level){
	}

	/// <summary>
	/// Sets old and new volume to the same value so Update holds the volume and cancels any fade in
	/// progress.
	/// </summary>
	public void SetVolume(int i, float newVol){
		oldVolume[i] = newVol;
		newVolume[i] = newVol;
		sources[i].volume = newVol;
	}
	
	public void SetVolume(int i, float newVol, float time){
		// PlaySound answers -1 while sound is off; that channel has nothing to fade.
		if(i < 0)
			return;
		oldVolume[i] = sources[i].volume;
		newVolume[i] = newVol;
		transitionStart[i] = Time.time;
		transitionTime[i] = time;
	}
	
	public void SetVolumeAll(float newVol){
		for(int i = 0; i < sources.Length; i++){
			AudioSource s = sources[i];
			oldVolume[i] = newVol;
			newVolume[i] = newVol;
			s.volume = newVol;
		}
	}
	
	public void SetVolume(AudioClip c, float newVol){
		for(int i = 0; i < sources.Length; i++){
			AudioSource s = sources[i];
			if(s.clip == c){
				oldVolume[i] = newVol;
				newVolume[i] = newVol;
				s.volume = newVol;
			}
		}
	}
	
	/// <summary>
	/// Fades every channel whose clip is c, whether or not it is playing.
	/// </summary>
	public void SetVolume(AudioClip c, float newVol, float time){
		for(int i = 0; i < sources.Length; i++){
			AudioSource s = sources[i];
			if(s.clip == c){
				oldVolume[i] = s.volume;
				newVolume[i] = newVol;
				transitionStart[i] = Time.time;
				transitionTime[i] = time;
			}
		}
	}
	
	/// <summary>
	/// Takes the first idle channel, so with all 16 busy it returns −1 and the clip is not played.
	/// </summary>
	public int PlayClip(AudioClip c, bool loop, float volume)
	{
		for(int i = 0; i < sources.Length; i++)
        {
			AudioSource s = sources[i];
			if(!s.isPlaying){
				s.clip = c;
				s.loop = loop;
				s.Play();
				this.SetVolume(i, volume);
				return i;
			}
		}
		return -1;
	}
	
	public int PlayClip(AudioClip c, bool loop = false){
		return PlayClip(c, loop, 1f);
	}
	
	public int PlayClip(AudioClip c, int mask, bool loop)
	{
		for(int i = 0; i < sources.Length; i++)
        {
			// Bit i of mask allows channel i: a mask of 5 (binary 101) lets channels 0 and 2 be
			// used.
			if((mask & (1 << i)) > 0)
            {
				if(!sources[i].isPlaying)
                {
					sources[i].clip = c;
					sources[i].loop = loop;
					sources[i].Play();
					this.SetVolume(i, 1f);
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns −1 when sound is off; SetVolume with a time and StopChannel ignore a negative index.
	/// </summary>
	public int PlaySound(AudioClip c, bool loop = false, float volume = 1f){
        if (GameManager.Instance.IsSoundOn)
        {
            return PlayClip(c, loop, volume);
        }
        return -1;
	}

    public int PlayMusic(AudioClip c, bool loop, float volume)
    {
        if (GameManager.Instance.IsMusicOn)
        {
            return PlayClip(c, loop, volume);
        }
        return -1;
	}

    public void StopClip(AudioClip c)
    {
        foreach(AudioSource s in sources)
        {
            if (s.clip == c && s.isPlaying)
                s.Stop();
        }
    }
    
	public void StopChannel(int i)
    {
		if(i >= 0)
        {
			sources[i].Stop();
		}		
	}
	
	public void StopAll(){
		foreach(AudioSource s in sources){
			s.Stop();
		}		
	}

    /// <summary>
    /// True if any playing channel holds a clip equal to clip.
    /// </summary>
    public bool IsClipSounding(AudioClip clip)
    {
        bool sounding = false;
        foreach(AudioSource s in sources)
        {
            if (s.clip != null && s.isPlaying)
            {
                if (s.clip.Equals(clip))
                {
                    sounding = true;
                }
            }
        }

        return sounding;
    }

    public void ShuffleMusic()
    {
    }

    private static SoundManager instance;
    private int musicChan = -1;
    private int musicChoice = (int)(Random.value * 2147483600f);
    private AudioSource[] sources;
    private float[] oldVolume;
    private float[] newVolume;
    private float[] transitionStart;
    private float[] transitionTime;
}
