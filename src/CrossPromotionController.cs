/*
 * Loads cross-promotion banners and drives a panel that shows them. On Awake the singleton
 * instance starts LoadPromtions, which restores banners saved in PlayerPrefs and refetches the
 * definition from the server when the saved copy is a day old or the language changed. It then
 * resolves each banner's image from built-in resources, the on-disk cache or a download, recording
 * usable banner indices in availableBanners. When any banner is usable, onPromotionAvaiable fires
 * and old cached files are removed, after which UpdateBanner and OpenStore read the current
 * position through availableBanners into banners.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using EvbeDex;
using System.Linq;
using UnityEngine.Networking;
using TinyJson;

public class CrossPromotionController : EvbeDex.SingletonBehavior<CrossPromotionController> 
{
	public event Action onPromotionAvaiable;

	//settings
	private PromotionSettings settings;

	/// <summary>
	/// Indices into banners whose image loaded; currentPromo indexes this list, not banners.
	/// </summary>
	private List <int> availableBanners = new List<int>();
	// banner 
	private int currentPromo = 0;
	private bool skipNextAnimation = false;
	private PromotionBanner[] banners;
	private Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	private const string resourceFolder = "PromotionDefault/"; 
	private const string prefsKey = "CrossPromotionData";    
	private const string URLprefix = @"https://xp.promo.example/";
	private string imageDirectory;

	/// <summary>
	/// Settings version this client accepts; a server response with any other version is not used.
	/// </summary>
	private int version = 1;

	private const int daysBetweenUpdates = 1;
	private const string prefsLastUpdateKey = "LastPromotionUpdateTime";
	private const string prefLastLanguageKey = "LastLanguageKey";

	private const string prefsCacheKey = "CrossPromotionCacheDates";
	/// <summary>
	/// Maps each cached image file name to the last time it was read or downloaded, persisted under
	/// prefsCacheKey.
	/// </summary>
	Dictionary<string, string> cacheDates = new Dictionary<string, string>();
	private const int daysToSaveCache = 30;

	private string language;
	public bool IsPromotionAvailable { get { return availableBanners.Count > 0; } }
	public bool SkipNextAnimation { set { skipNextAnimation = value; } }
	Locale locale; 


	public override void Awake()
	{
		base.Awake();

		// Only the instance held by Instance continues, so a duplicate does not start a second
		// load.
		if(CrossPromotionController.Instance != this) return;
		
		DontDestroyOnLoad( this );	
		imageDirectory = Application.persistentDataPath + "/CrossPromotionImages";
		locale = Locale.Instance;
		StartCoroutine( LoadPromtions() );
	}

    IEnumerator LoadPromtions()
    {
		Directory.CreateDirectory(imageDirectory);
		//Get cached banners if they exist
		if(PlayerPrefs.HasKey(prefsKey))
		{
			banners = JSONParser.FromJson<PromotionBanner[]>(PlayerPrefs.GetString(prefsKey));	
		}

		string language = locale.GetDefaultLanguageOrLocale();
		//Check If It Needs to update the promotions
		if(!PlayerPrefs.HasKey(prefsLastUpdateKey) || GetDaysSinceDate(PlayerPrefs.GetString(prefsLastUpdateKey)) >= daysBetweenUpdates
			|| !PlayerPrefs.HasKey(prefLastLanguageKey) || PlayerPrefs.GetString(prefLastLanguageKey) != language)
		{
			
			string country = locale.GetDefaultCountry();
			string jsonURL = string.Format("{0}{1}?country={2}&language={3}", URLprefix, Application.identifier, country, language);
			yield return StartCoroutine(LoadPromotionDefinition(jsonURL, language));
		}
		
		//Cached or downloaded banners exist
		if(banners != null)
		{
			//Download and cache the new images.
			yield return StartCoroutine(LoadBannersImages());
		}

		//Run the callback if there's promotion available & someone has registered to the callback.
		if(IsPromotionAvailable && onPromotionAvaiable != null)
		{
			onPromotionAvaiable();
		}

		// Runs after images load, so files used this session already carry a fresh date.
		CleanUpCache();
	}

    private void CleanUpCache()
    {
        string[] files = Directory.GetFiles(imageDirectory);
		string filePath = string.Empty;
		string fileName = string.Empty;
		string date;
		bool delete = true;
		for(int i = 0, len = files.Length; i < len; i++)
		{
			filePath = files[i];
			fileName = Path.GetFileName(filePath);

			delete = true;

			// A file with no date entry is deleted; one with an entry is kept for up to
			// daysToSaveCache days.
			if(cacheDates.TryGetValue(fileName, out date))
			{
				delete = GetDaysSinceDate(date) > daysToSaveCache;
			}

			if(delete)
				File.Delete(filePath);
		}
    }

    IEnumerator LoadPromotionDefinition(string jsonURL, string language)
    {
        string response;
		using(UnityWebRequest downloader = new UnityWebRequest(jsonURL))
		{
			downloader.downloadHandler = new DownloadHandlerBuffer();
			yield return downloader.SendWebRequest();
			if(downloader.error != null){
				Debug.Log("Failed to get promotion JSON from server: " + downloader.error);
				// On a request error nothing is saved, so any cached banners stay in use and the
				// next load fetches again.
				yield break;
			}
			response = downloader.downloadHandler.text;
			Debug.Log("Promotion JSON from server: " + response);
		}
		
		PromotionData serverData = JSONParser.FromJson<PromotionData>(response);
		settings = serverData.settings;
		int targetVersion = settings.version;
		// A mismatched version is tracked and ignored without saving an update time, so every
		// later load refetches until the versions match.
		if(targetVersion != version)
		{
			Tracking.Track("nav_xpromo_version").AddParameter("version", version)
														.AddParameter("target", targetVersion)
														.Submit();
			yield break;
		}
		
		banners = serverData.banners;
		
		string jsonBanner = JSONWriter.ToJson(banners);

		//Save the retrieved values
		PlayerPrefs.SetString(prefsKey, jsonBanner);
		// This time string is later parsed by GetDaysSinceDate with Convert.ToDateTime.
		PlayerPrefs.SetString(prefsLastUpdateKey, DateTime.Now.ToString());
		PlayerPrefs.SetString(prefLastLanguageKey, language);
    }

    IEnumerator LoadBannersImages()
    {
		if(PlayerPrefs.HasKey(prefsCacheKey))
		{
			cacheDates = JSONParser.FromJson<Dictionary<string,string>>(PlayerPrefs.GetString(prefsCacheKey));
		}

		// Indices are gathered afresh on each load, so a reload does not repeat or keep stale ones.
		availableBanners.Clear();
		string urlParsed = string.Empty;
		string type = string.Empty;
		string url = string.Empty;
		for(int i = 0, len = banners.Length; i < len; i++)
		{

			type = banners[i].type;
			// Only banners of type Standard, or with an empty type, are loaded; others are skipped.
			if(type != "Standard" && type != string.Empty)continue;

			url = GetImageURL(banners[i]);
			urlParsed = GetParsedURLName(url);

			// A missing resource makes Resources.Load return null, so reading image.width throws
			// and the catch falls through to the disk cache.
			try{
				//Load Default Cross Promotion Images
				string path = resourceFolder + GetParsedURLName(url);
				Texture2D image = Resources.Load(path) as Texture2D;
				sprites[url] = Sprite.Create(image , new Rect(0.0f, 0.0f, image.width, image.height), new Vector2(0.5f, 0.5f));
				availableBanners.Add(i);
				continue;
			}catch{}

			// ReadAllBytes throws when the file is absent, falling through to the download.
			try{
				//Load Cached or previously loaded images
				byte[] imageBytes = System.IO.File.ReadAllBytes(GetFilePath(url));
				sprites[url] = GetSprite(imageBytes);
				cacheDates[urlParsed] = DateTime.Now.ToString();
				availableBanners.Add(i);
				continue;
			}catch{}


			//Load Images From Server
			using(UnityWebRequest imageDownloader = new UnityWebRequest(url))
			{
				imageDownloader.downloadHandler = new DownloadHandlerBuffer();
				yield return imageDownloader.SendWebRequest();
				if(imageDownloader.error != null){
					Debug.LogError(imageDownloader.error);
					// A download error ends the loop, so later banners are not loaded this time,
					// though the dates gathered so far are still saved.
					break;
				}

				string path = GetFilePath(url);
				cacheDates[urlParsed] = DateTime.Now.ToString();
				byte[] bytes = imageDownloader.downloadHandler.data;
				sprites[url] = GetSprite(bytes);
				// Files are named by GetParsedURLName, so the next load finds this image through
				// GetFilePath.
				System.IO.File.WriteAllBytes(path, bytes);
				availableBanners.Add(i);
			}
		}

		string jsonCacheDates = JSONWriter.ToJson(cacheDates);
		PlayerPrefs.SetString(prefsCacheKey, jsonCacheDates);
    }

    public void OpenStore()
    {
		// availableBanners must be non-empty and currentPromo within it, as UpdateBanner keeps it.
		PromotionBanner banner = banners[availableBanners[currentPromo]];
		Tracking.Track("nav_xpromo_store").AddParameter("id", banner.id)
												.AddParameter("version", banner.version)
												.Submit();
		Oculus.Platform.Application.LaunchOtherApp(banners[availableBanners[currentPromo]].oculusStoreLink, null);
    }

	public void UpdateBanner(PromotionContent promotionContent, int delta)
	{
		// Wraps at either end: with 3 available banners, 2 + 1 gives 3 and becomes 0, and 0 − 1
		// gives −1 and becomes 2. A delta of 0 reshows the current banner and plays ScrollLeft.
		currentPromo+=delta;
		if(currentPromo >= GetNumAvailableBanner())
		{
			currentPromo = 0;
		}
		else if(currentPromo < 0)
		{
			currentPromo = GetNumAvailableBanner() - 1;
		}

		var banner = banners[availableBanners[currentPromo]];
		var languageSpecifics = GetLanguageSpecifics(banner);
		Tracking.Track("nav_xpromo_showing").AddParameter("id", banner.id)
												.AddParameter("version", banner.version)
												.Submit();
		StartCoroutine(FadeAndUpdateText(promotionContent, languageSpecifics.description, languageSpecifics.storeText));

		// gamePictureOld gets the outgoing sprite before the scroll plays; when skipped, both
		// images show the new banner at once.
		if(!skipNextAnimation)
		{
			promotionContent.gamePictureOld.sprite = promotionContent.gamePicture.sprite;
			promotionContent.gamePicture.sprite = sprites[GetImageURL(banner)];
			if(delta > 0)
				promotionContent.promotionAnimator.Play("ScrollRight");
			else
				promotionContent.promotionAnimator.Play("ScrollLeft");
		}
		else
		{
			promotionContent.gamePictureOld.sprite = sprites[GetImageURL(banner)];
			promotionContent.gamePicture.sprite = sprites[GetImageURL(banner)];
		}
		// The skip applies to one update only.
		skipNextAnimation = false;
	}

	IEnumerator FadeAndUpdateText(PromotionContent promotionContent, string description, string storeLink)
	{
		promotionContent.gameDescriptionText.CrossFadeAlpha(0, .17f, true);
		// Store text fades out only when it changes; the 0.2 s realtime wait outlasts the 0.17 s
		// fade and ignores Time.timeScale.
		if(storeLink != promotionContent.storeLinkText.text)
		{
			promotionContent.storeLinkText.CrossFadeAlpha(0, .17f, true);
		}

		yield return new WaitForSecondsRealtime(.2f);
		promotionContent.storeLinkText.text = storeLink;
		promotionContent.gameDescriptionText.text = description;
		promotionContent.gameDescriptionText.CrossFadeAlpha(1, .17f, true);
		promotionContent.storeLinkText.CrossFadeAlpha(1, .17f, true);
	}

	public int GetNumAvailableBanner()
	{
		return availableBanners.Count();
	}

	public void UpdatePromotions()
	{
		StartCoroutine(LoadPromtions());
	}
 
    private double GetDaysSinceDate(string date)
    {
		DateTime savedDate = Convert.ToDateTime(date);
		DateTime currentDate = DateTime.Now;
		return (currentDate - savedDate).TotalDays;
    }
	private string GetFilePath(string url)
	{
		return Path.Combine(imageDirectory, GetParsedURLName(url));
	}

	private string GetParsedURLName(string url)
	{
		string cut = url.Replace("/", string.Empty);
		return cut.Replace(":", string.Empty);
	}

	private Sprite GetSprite(byte[] image)
	{
		// LoadImage resizes the texture to the decoded image, so 1024×512 is only the starting
		// size.
		Texture2D tex = new Texture2D (1024, 512);
		tex.LoadImage(image);
		return Sprite.Create(tex , new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	}

	private PromotionBannerLocale GetLanguageSpecifics(PromotionBanner banner)
	{
		// Locale.GetLocale is given the banner's own locale keys, and the key it returns indexes
		// locales.
		string locale = this.locale.GetLocale(banner.locales.Keys.ToArray());

		return banner.locales[locale];
	}

	private string GetImageURL(PromotionBanner banner)
	{
		// The image URL also serves as the key into sprites.
		return GetLanguageSpecifics(banner).image;
	}


}
