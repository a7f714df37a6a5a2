/*
 * Holds shared game state as a process-wide singleton: server URLs and version strings, the user
 * profile and equipment, audio volumes and loaded voice clips, loaded asset bundles and sprite
 * collections, and the three UI_Layer slots that Main_Control fills with open windows. It is a
 * plain class reached through Memory.Instance and created once by a static readonly field, so its
 * values outlive scene loads. The static LoadAsset helpers pull a prefab component or an AudioClip
 * out of an AssetBundle. For tk2d sprite collections and animations they also rebind every
 * material's shader by name through Shader_Resetting. InitDataSettingByOS picks the more-games URL
 * from MarketInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Spine.Unity;

public class Memory
{
	public bool IsAllConctent = false;
	public List<bool>	LoadBadgeInventory;
	/// <summary>
	/// Created eagerly when the type initializes; together with the private constructor this makes
	/// it the only Memory object.
	/// </summary>
	private static readonly Memory instance = new Memory();
	
	public double		WateringTime			= 0.0d;
	public int			WaterGetCount			= 0;
	public Dictionary<int, Dictionary<string, string>>
						DailyRewardResult		= null;
	public int			DDayCount				= 0;
	public int			DRewardRecv				= 0;
	public int			DRewardVersion			= 0;



	public int			friendcount				= 0;
	public int			friendMax				= 0;

	public int			MainBGM_Play_ID			= 0;
	public int			MainBGM_Chanel			= 0;
	public int			MainBGM_Prev			= 0;

	public float		VolumeBGM				= 0f;
	public float		VolumeSE				= 0f;
	public float		VolumeVOICE				= 0f;

	public bool			VoicePlayState			= false;
	public List<string>	VoiceDotCount			= null;

	public Dictionary<string,AudioClip>
						VoiceHarvest			= new Dictionary<string, AudioClip>();
	public Dictionary<string,AudioClip>
						VoiceDot				= new Dictionary<string, AudioClip>();
	public Dictionary<string,AudioClip>
						VoiceStory01			= null;
	public Dictionary<string,AudioClip>
						VoiceStory				= null;
	public Dictionary<string,AudioClip>
						VoiceTutorial			= null;

	//Data
	public Dictionary<string, string> LocalDB_Setting = new Dictionary<string, string> {};
	public Dictionary<int, string> LocalDB_Text = new Dictionary<int, string> {};
	public Dictionary<string, string> LocalDB_Unity = new Dictionary<string, string> {};

	public string				LoadUserData		= null;
	/// <summary>
	/// Both arrays have 51 fixed slots, so code indexing them must stay within 0–50.
	/// </summary>
	public string[]				LoadCoolTime		= new string[51];
	public string[]				LoadFlowerData		= new string[51];
	public DataSlotList			LoadBookDataNormal	= null;
	public DataSlotList			LoadBookDataRare	= null;
	public DataSlotList			LoadShopItem		= null;
	public DataSlotList			LoadTutoData		= null;
	public string				LoadIllustData		= null;
	public string				LoadMandrake3		= null;
	public string				LoadTamhumData		= null;
	public DataSlotList			MaterialData		= null;
	public List<bool>			LoadCollectionReward= null;
	public List<bool>			SNSResultNormal		= null;
	public List<bool>			SNSResultRare		= null;
	public List<bool>			SNSResultMix		= null;

	public bool					TownLowQuality		= false;

	public List<Dictionary<string, string>>
						TreasureMandrakeList	= null;
	public bool					ResetTreasureMandrake	= false;
	public Texture				TreasuerEventBanner	= null;

	public int Account = 0;
	public int SeverTimeHour = 0;
	
	//DB
	public tk2dSpriteCollectionData Asset_icon_mand_asset_col = null;
	public tk2dSpriteCollectionData Asset_icon_mix_asset_col = null;
	public AssetBundle get_AssetBundle_MandIcon = null;
	public AssetBundle get_AssetBundle_MixIcon = null;
	public AssetBundle get_AssetBundle_IconIllust = null;
	public AssetBundle get_AssetBundle_IconPotInfo = null;
	public AssetBundle get_AssetBundle_IconMix = null;

	//Group Icon
	public tk2dSpriteCollectionData Asset_icon_mand_group_col = null;

	//트릿 맨드레이크의 BG 에셋 번들
	public AssetBundle get_AssetBundle_HouseBG = null;
	public AssetBundle get_AssetBundle_HouseBlock = null;
	public Dictionary<string, tk2dSpriteCollectionData> Asset_mand_fx_col = new Dictionary<string, tk2dSpriteCollectionData>();

	//LadyBug
	public AssetBundle get_AssetBundle_Ladybug = null;
	public SkeletonDataAsset Asset_SekData_Ladybug = null;

	//Title Sound
	public AssetBundle get_AssetBundle_TitleSound = null;
	public Dictionary<string, AudioClip> Asset_TitleSound = new Dictionary<string, AudioClip>();

	public AssetBundle get_AssetBundle_MandrakeDetail = null;
	public AssetBundle get_AssetBundle_StoryBG = null;
	public AssetBundle get_AssetBundle_StoryMand = null;
	public AssetBundle get_AssetBundle_StoryVoice = null;
	public AssetBundle get_AssetBundle_TamhumBG = null;

	public AssetBundle get_AssetBundle_AniGroup_1 = null;
	public AssetBundle get_AssetBundle_AniGroup_2 = null;
	public AssetBundle get_AssetBundle_AniGroup_3 = null;
	public AssetBundle get_AssetBundle_AniGroup_4 = null;
	public AssetBundle get_AssetBundle_AniGroup_5 = null;

	public AssetBundle get_AssetBundle_TutoVoice_1 = null;
	public AssetBundle get_AssetBundle_TutoVoice_2 = null;
	public AssetBundle get_AssetBundle_TutoVoice_3 = null;

	public List<AssetBundle> get_AssetBundle_Tamhum = null;
	public List<AssetBundle> get_AssetBundle_VoiceDot = new List<AssetBundle>();

	public Dictionary<string, AssetBundle> get_AniAssetBundle = new Dictionary<string, AssetBundle>();
	public Dictionary<string, AssetBundle> get_AniAssetBundleMix = new Dictionary<string, AssetBundle>();

	public AssetBundle get_AssetBundle_Garden_BG = null;
	public tk2dSpriteCollectionData Asset_garden_bg_col = null;
	public AssetBundle get_AssetBundle_Garden_Table = null;
	public tk2dSpriteCollectionData Asset_garden_table_col = null;

	public AssetBundle SnsBackgroundImageAsset = null;

	//Screenshot Twitter Reward
	public string				EncryptedLastTimeOfRewardingTwitterPost	= null;

	//String Data
	public string				AssetBundlesFolder					= "null";
	public string[]				AssetBundlesUpdateList				= {};
	public string				AssetBundlesUpdateListReview		= "null";
	public string				AssetBundlesVoiceList				= "null";
	public string				serverUrl							= "null";
	public string				serverUrl_Resource					= "null";
    public string				serverUrl_Assetbundle				= "null";
	public string				BuildNo								= string.Empty;
	public string				CryptOcode							= "CRYPT_CODE_PLACEHOLDER";
	public string				Check_Version						= "000";
	public string				Check_Version_folder				= "000";
	public string 				toScene         					= "start";
	public string 				fromScene       					= "start";
	public string 				userkey         					= string.Empty;
	public string 				uuid            					= string.Empty;
	public string 				userid          					= string.Empty;
	public string				svkey           					= "000000000000";
	public string				user_Equip_slot_1_badge				= string.Empty;
	public string 				user_Equip_slot_2_emoti				= string.Empty;
	public string 				user_Equip_slot_3_pet				= string.Empty;
	public int					WateringPotSlotID					= 140;

	/// <summary>
	/// Seven fixed entries: index 0 holds 0, and indices 1–6 hold 5, 6, 7, 8, 9 and 12.
	/// </summary>
	public int[]				pot_id								= new int[7]{0, 5, 6, 7, 8, 9, 12};
	
	public int					Tutorail_step						= 0;
			
	public int					Push_ID								= 0;
	public string				PushToken							= string.Empty;
	/// <summary>
	/// Main_Control.Update opens pending new-find windows only while this equals "menu1", which is
	/// the default.
	/// </summary>
	public string				SetMenu								= "menu1";
	public bool					BackButton							= false;
	public DateTime				DRestTime							= new DateTime();
	//UI Layer
	public GameObject			UI_Layer_1							= null;
	public GameObject			UI_Layer_2							= null;
	public GameObject			UI_Layer_3							= null;

	public string				user_pw								= string.Empty;
	public string				user_nick							= string.Empty;
	public string				user_avataid						= string.Empty;
	public string				user_illustid						= string.Empty;
	public string				user_comment						= string.Empty;
	public string				user_cntmandrake					= string.Empty;
	public string				user_cntillust						= string.Empty;
	public List<string>			NGWords								= new List<string>{};
	public List<string>			NLDBL								= null;

	public string				garden_bg_id						= "0";
	public string				garden_table_id						= "0";

	//Collection
	public int					LastSentMandrakeCount				= 0;
	public int					LastSentIllustCount					= 0;

	public float				ScrollValue_SeedList				= 0f;

	public int					ReviewGroupLimit					= 20;
	public bool					ReviewMode							= false;
	public string				TestMode							= string.Empty;
	public string				MarketInfo							= string.Empty;

	public int					Ads_PlayCount_Today					= 0;
	public int					Ads_PlayCount_Left					= 0;
	public int					Ads_PlayCount_Total					= 0;
	public DateTime				Ads_CoolTime						= new DateTime();

	public List<string>			IAPID_List							= null;
	public string				URL_MoreGames						= null;

	/// <summary>
	/// The single access point; it always returns the same object built by the static field.
	/// </summary>
	public static Memory Instance
	{
		get
		{
			return instance;
		}
	}
	
	/// <summary>
	/// Private, so code outside this class cannot create a second Memory.
	/// </summary>
	private Memory()
	{

	}

    /// <summary>
    /// Loads the named asset as a GameObject and returns its component of type T. The cast throws
    /// InvalidCastException if the asset is not a GameObject, and GetComponent returns null if no
    /// such component is attached.
    /// </summary>
    public static T LoadAsset<T>(AssetBundle bundle, string name)
    {

		if(bundle == null)
		{
			Debug.Log("LoadAsset Failed : bundle is null : " + name);
		}
		
		GameObject asset_bundle = (GameObject)bundle.LoadAsset(name);
		
		if(asset_bundle== null)
		{
			Debug.Log("LoadAsset Failed : " + name);
		}
		
		// For sprite collections, the collection's own materials are rebound before the component
		// is returned.
		if(typeof(T) == typeof(tk2dSpriteCollectionData))
		{
			Debug.Log("Type is SpriteCollection. Do material reset.");
			tk2dSpriteCollectionData sprite_col = asset_bundle.GetComponent<tk2dSpriteCollectionData>();
			Shader_Resetting(sprite_col);
		}
		
		//Add Shader Setting
		if(typeof(T) == typeof(tk2dSpriteAnimation))
		{
			tk2dSpriteAnimation anim = asset_bundle.GetComponent<tk2dSpriteAnimation>();
			if(anim.clips.Length > 0)
			{
				foreach(tk2dSpriteAnimationClip clip in anim.clips)
				{
					foreach(tk2dSpriteAnimationFrame each_frame in clip.frames)
					{
						tk2dSpriteCollectionData sprite_col = each_frame.spriteCollection;
						Shader_Resetting(sprite_col);
					}
				}
			}
		}
		
		return asset_bundle.GetComponent<T>();
    }
	
	/// <summary>
	/// Non-generic overload, chosen when no type argument is given. It asks the bundle for an
	/// AudioClip by name and returns null, after logging, when none matches.
	/// </summary>
	public static AudioClip LoadAsset(AssetBundle bundle, string name)
	{
		
		AudioClip voice = (AudioClip)bundle.LoadAsset(name, typeof(AudioClip));
		
		if(voice == null)
		{
			Debug.Log("LoadAsset Failed : " + name);
		}
		
		return voice;
	}
	
	/// <summary>
	/// Gives each material the shader that Shader.Find returns for the same name, so bundle
	/// materials use a shader known to the running player. Shader.Find returns null when no shader
	/// of that name is available.
	/// </summary>
	private static void Shader_Resetting(tk2dSpriteCollectionData obj)
	{
		// The materials array takes precedence; the single material is used only when the array is
		// empty.
		if(obj.materials.Length > 0)
		{
			foreach(Material material in obj.materials)
			{
				string shader_string = (material.shader.name).Trim();
				// A trimmed name containing the error shader, or an empty name, is swapped for the
				// tk2d fallback; for example, " Hidden/InternalErrorShader " becomes
				// "tk2d/BlendVertexColor".
				if(shader_string.Contains("Hidden/InternalErrorShader") || string.IsNullOrEmpty(shader_string))
				{
					shader_string = "tk2d/BlendVertexColor";
				}
				material.shader = Shader.Find(shader_string);
			}
		}
		else if(obj.material != null)
		{    
			string shader_string = (obj.material.shader.name).Trim();
			if(shader_string.Contains("Hidden/InternalErrorShader")|| string.IsNullOrEmpty(shader_string))
			{
				shader_string = "tk2d/BlendVertexColor";
			}
			obj.material.shader = Shader.Find(shader_string);
		}
	}
	/// <summary>
	/// Maps MarketInfo to a setting key: "A" reads the IOS key, "G" the AOS key and "O" the ONE
	/// key.
	/// </summary>
	public void InitDataSettingByOS()
	{
		if(MarketInfo== "A")
		{
			URL_MoreGames = msystem.SettingLoad("MoreGamesURL_IOS");
		}
		else if(MarketInfo== "G")
		{
			URL_MoreGames = msystem.SettingLoad("MoreGamesURL_AOS");
		}
		else if(MarketInfo== "O")
		{
			URL_MoreGames = msystem.SettingLoad("MoreGamesURL_ONE");
		}
		else 
		{
			URL_MoreGames = msystem.SettingLoad("MoreGamesURL_AOS");
		}
	}
}
