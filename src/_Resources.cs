/*
 * Keeps shared asset references in static fields. On Awake it loads one sound effect per SFXType
 * value from Resources and logs the name of any that fails to load. Enum names serve as asset
 * names under MusicAndSFXs/SFXs/, and the array is indexed by enum value, so SFXs[(int)t] is the
 * clip for t. The particle loader follows the same pattern for ParticleType, but Awake runs only
 * the sound loader.
 */
using UnityEngine;

public class GameResources : MonoBehaviour {
	public static GameObject[] Particles;
	public static GameObject[] Powerups;
	public static GameObject[] Obstacles;
	public static GameObject[] Robots;
	public static GameObject Back_Layer01;
	public static GameObject Back_Layer02;
	public static GameObject Back_Layer03;
	public static GameObject Back_LayerGround;

	public static GameObject PatternA;
	public static GameObject PatternB;
	public static GameObject PatternC;
	public static GameObject PatternD;
	public static GameObject PatternE;
	public static GameObject Eagle;

	public static GameObject[] LayerPatternsCave;
	public static GameObject[] LayerPatternsSpace;
	public static GameObject[] LayerPatternsScifi;
	public static GameObject[] LayerPatternsApocalypse;

	public static GameObject[] CoinPatternsEasy;
	public static GameObject[] CoinPatternsMedium;
	public static GameObject[] CoinPatternsHard;
	public static GameObject[] CoinPatternsMegaMode;

	public static GameObject Effect_Shoot;
	public static GameObject Effect_Coin;

	public static AudioClip[] SFXs;

	public void Awake()
		{
            LoadAudioClips();
        }

    private void LoadAudioClips()
    {
        string path = "MusicAndSFXs/SFXs/";
        // Count sets the array size, and every enum value below it is treated as a clip name; for
        // example, if Count is 5, values 0 to 4 are loaded.
        SFXs = new AudioClip[(int)SFXType.Count];
        for (int i = 0; i < (int)SFXType.Count; i++)
        {
            string assetName = ((SFXType)i).ToString();
            SFXs[i] = (AudioClip)Resources.Load(path + assetName);
            CheckAudioClip(SFXs[i], assetName);
        }
    }

    // register all particle effects and create the array
    private void LoadParticleEffects()
    {
        string path = "ParticleEffects/";
        Particles = new GameObject[(int)ParticleType.Count];
        for (int i = 0; i < (int)ParticleType.Count; i++)
        {
            string assetName = ((ParticleType)i).ToString();
            Particles[i] = (GameObject)Resources.Load(path + assetName);
            CheckObject(Particles[i], assetName);
        }
    }

    public static void CheckObject(GameObject obj, string assetName)
	{
		// A Unity object's implicit bool is false for null, so a failed Resources.Load is logged
		// here instead of throwing.
		if(!obj)
		{
			print (assetName + " : Not Loaded");
		}
	}

	public static void CheckAudioClip(AudioClip obj, string assetName)
	{
		if(!obj)
		{
			print (assetName + " : Not Loaded");
		}
	}
	
	
	public static void CheckGUISkins(GUISkin obj, string assetName)
	{
		if(!obj)
		{
			print (assetName + " : Not Loaded");
		}
	}
}

public class SyncVariableType {
	public static string PlayerProfile = "player_profile";
	public static string String = "string";
	public static string BoolArray = "bool_array";
	public static string IntArray = "int_array";
}
