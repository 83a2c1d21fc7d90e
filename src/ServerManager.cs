/*
 * Runs the game's client side of a server session and keeps local progress in step with it. Awake
 * loads or creates the stored identity and starts Server.System; onServerInit then leads through
 * Initilaize, Login, onLoginComplete, Connect and onUserConnect, and a Facebook link ends in
 * onLinkFacebook. Calls go out through the static Request methods, and the public methods named
 * on… and error… take their results. They clear busy flags, fill the shared FetchCheck, update
 * GameManager and close the connecting overlay that WaitingServer keeps open. Update and
 * CheckFetchTexture are pumps that each allow at most 10 uploads or downloads in flight.
 */
using Pathfinding.Serialization.JsonFx;
using Server;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using static EnumClass;

/// <summary>
/// Two flags track start-up: initializing is true while a start-up or login step is under way, and
/// initialized becomes true only in onUserConnect. Most send methods do nothing unless initialized
/// is set and the network is reachable.
/// </summary>
public class ServerManager : Singleton<ServerManager>
{
	/// <summary>
	/// Direction chosen by SyncPlayData: None touches nothing, FetchToClientFromServer rebuilds
	/// local stage and hero data from the server, and FetchToServerFromClient uploads local
	/// records.
	/// </summary>
	public enum SyncMode
	{
		None,
		FetchToClientFromServer,
		FetchToServerFromClient
	}

	/// <summary>
	/// One queued texture download. mRedirect means the URL first returns JSON whose data.url holds
	/// the real image address (see FetchTextureRedirect).
	/// </summary>
	public struct FetchTextureSet
	{
		public RawImage mImage;
		public string mURL;
		public bool mRedirect;

		public FetchTextureSet(RawImage image, string url, bool redirect)
		{
			this.mImage = null;
			this.mURL = null;
			this.mRedirect = false;
			this.mImage = image;
			this.mURL = url;
			this.mRedirect = redirect;
		}
	}

	/// <summary>
	/// PlayerPrefs key names. Awake reads these keys; Awake, SyncPlayData and the LastReceipt
	/// setter write them.
	/// </summary>
	public readonly string USER_ID = "user_id";
	private readonly string USER_KEY = "user_key";
	private readonly string FB_ID = "fb_id";
	private readonly string LAST_RECEIPT = "last_receipt";
	/// <summary>
	/// userId and userKey are the GUID credentials that Login sends. fbId is the Facebook id last
	/// stored on this device, which SyncPlayData compares against to notice an account change.
	/// </summary>
	private string userId = string.Empty;
	private string userKey = string.Empty;
	private string fbId = string.Empty;
	/// <summary>
	/// waitingServer is true while the WaitingServer coroutine runs and EndWaitingServer clears it.
	/// waitingFailed is set when that wait times out, and the sync coroutines poll it to give up.
	/// </summary>
	private bool waitingServer = false;
	private bool waitingFailed = false;
	private bool initialized = false;
	private bool initializing = false;
	public bool Initializing
	{
		get
		{
			return this.initializing;
		}
	}
	/// <summary>
	/// True while SyncPlayData or SyncPlayDataForLogout runs. Callers check it so that a second
	/// sync coroutine never starts alongside the first.
	/// </summary>
	private bool syncingDatas = false;
	public bool SyncingDatas
	{
		get
		{
			return this.syncingDatas;
		}
	}
	private bool syncingMails = false;
	public bool SyncingMails
	{
		get
		{
			return this.syncingMails;
		}
	}
	/// <summary>
	/// Holds the server scores and characters for one sync run. A new one is created at the start
	/// of each run, onScoreSync and onCharacterSync fill it, and the sync coroutines poll Completed
	/// and Canceled.
	/// </summary>
	private FetchCheck fetchCheck = null;
	private List<Server.Friend> friends = new List<Server.Friend>();
	private List<FBFriend> fbFriends = new List<FBFriend>();
	public List<FBFriend> cFbFriends
	{
		get
		{
			return this.fbFriends;
		}
	}
	/// <summary>
	/// Stays unknown until CheckAd gets an answer. It becomes can on success, cannot on error, and
	/// goes back to unknown when offline or not initialized.
	/// </summary>
	private AdsWatchable watchableAds = AdsWatchable.unknown;
	public AdsWatchable cWatchableAds
	{
		get
		{
			return this.watchableAds;
		}
	}
	/// <summary>
	/// Busy flags for the four fetches. Each Get… method sets its flag and its on/error reply
	/// clears it, so a repeat call while a request is out does nothing. CheckingSyncMailbox waits
	/// on the mail, reward and notice flags.
	/// </summary>
	public bool syncingAchieve = false;
	public bool syncingMail = false;
	public bool syncingReward = false;
	public bool syncingNotice = false;
	private string lastReceipt = string.Empty;

    /// <summary>
    /// Setter only. The receipt is written to PlayerPrefs at once so that it outlives a restart,
    /// and Awake reads it back.
    /// </summary>
    private string LastReceipt
	{
		set
		{
			this.lastReceipt = value;
			PlayerPrefs.SetString(this.LAST_RECEIPT, this.lastReceipt);
		}
	}
	/// <summary>
	/// -1 means no stage start is recorded, and CompleteGameStage and FailGameStage then send
	/// nothing. currentPlayKey stays empty until onGameStartApproved fills it.
	/// </summary>
	private int currentPlayNumber = -1;
	private string currentPlayKey = string.Empty;
	/// <summary>
	/// The last getDifficulty result, or null after an error. The GetDifficulty… getters fall back
	/// to fixed values when it is null.
	/// </summary>
	private Difficulty currentDifficulty;
	/// <summary>
	/// Remember which purchase or ad benefit is pending between the request and its reply, so the
	/// reply handler can pick the reward and message. Each is reset to None after the reply.
	/// </summary>
	private PurchaseGemRequest currentGemRequest = PurchaseGemRequest.None;
	private PurchaseItemRequest currentItemRequest = PurchaseItemRequest.None;
	private PurchaseFunctionRequest currentFunctionRequest = PurchaseFunctionRequest.None;
	private BenefitAdsType currentAdsBenefitType = BenefitAdsType.None;
	/// <summary>
	/// Counts completeStage requests sent by Update that have not been answered yet; Update keeps
	/// it at 10 or below. onStageComplete and errorStageComplete decrement it but never below zero.
	/// </summary>
	private int syncingCompleteDataCount = 0;
	/// <summary>
	/// Maps mail ObjectId to mail type between ClaimMail and onMailClaim, because the claim reply
	/// carries only the id.
	/// </summary>
	private Dictionary<string, MailType> mailTypeContainer = new Dictionary<string, MailType>();
	/// <summary>
	/// Stage results that SyncStage queues for upload. Update drains them one per frame.
	/// </summary>
	private Queue<CompletedStageData> completeStageDataQueue = new Queue<CompletedStageData>();
	private List<Score> scoreList;
	private int scoreCount;
	/// <summary>
	/// Time.time when the current wait began; WaitingServer compares it with the timeout.
	/// </summary>
	private float waitingStart = 0f;

	/// <summary>
	/// fetchTextureCount is the number of downloads in flight, capped at 10. fetchSetQueue is
	/// created by the first StartFetchTexture, which also starts the pump coroutine.
	/// </summary>
	private int fetchTextureCount = 0;
    private Queue<FetchTextureSet> fetchSetQueue = null;

    /// <summary>
    /// On the first run no keys exist, so two new GUIDs are stored as userId and userKey. Later
    /// runs reuse them and therefore log in to the same server account. A missing Facebook id or
    /// receipt key leaves the empty default.
    /// </summary>
    private void Awake()
	{
		if (PlayerPrefs.HasKey(this.USER_ID))
		{
			this.userId = PlayerPrefs.GetString(this.USER_ID);
		}
		else
		{
			this.userId = Guid.NewGuid().ToString();
			PlayerPrefs.SetString(this.USER_ID, this.userId);
		}
		if (PlayerPrefs.HasKey(this.USER_KEY))
		{
			this.userKey = PlayerPrefs.GetString(this.USER_KEY);
		}
		else
		{
			this.userKey = Guid.NewGuid().ToString();
			PlayerPrefs.SetString(this.USER_KEY, this.userKey);
		}
		if (PlayerPrefs.HasKey(this.FB_ID))
		{
			this.fbId = PlayerPrefs.GetString(this.FB_ID);
		}
		if (PlayerPrefs.HasKey(this.LAST_RECEIPT))
		{
			this.lastReceipt = PlayerPrefs.GetString(this.LAST_RECEIPT);
		}
		// Stays true until onServerInit clears it, so an Initilaize call made before the server
		// system is ready returns without logging in.
		this.initializing = true;
		Server.System.init();
		Server.System.inst.gameObject.name = "ServerSystem";
		// Keeps the server system object alive across scene loads, just as the scene change at the
		// end of a sync needs.
		DontDestroyOnLoad(Server.System.inst.gameObject);
	}

	// Update is called once per frame
	private void Update()
	{
		// Sends at most one queued upload per frame and keeps at most 10 waiting for replies. For
		// example, 30 queued stages go out on 10 consecutive frames, then one more each time a
		// reply brings the count below 10.
		if (0 < this.completeStageDataQueue.Count && this.syncingCompleteDataCount < 10)
		{
			CompletedStageData data = this.completeStageDataQueue.Dequeue();
			Request.completeStage(data.key, data.stageNumber, data.bestScore, data.time, data.characterList);
			++this.syncingCompleteDataCount;
		}
	}

	/// <summary>
	/// initializing must be cleared first, because Initilaize returns early while it is true.
	/// </summary>
	public void onServerInit()
	{
		this.initializing = false;
		this.Initilaize();
		Singleton<UIManager>.instance.SetLoadingProgress(0.01f);
	}

	/// <summary>
	/// Returns without doing anything when start-up is already done, already in progress, or the
	/// device is offline. Nothing here retries, so a later caller must call it again.
	/// </summary>
	public void Initilaize()
	{
		if (this.initialized || this.initializing || Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}
		this.initializing = true;
		this.Login();
	}
	public bool Initialized()
	{
		return this.initialized;
	}
	public void Login()
	{
		Request.login(this.userId, this.userKey);
	}
	public void onLoginBegin()
	{
		Singleton<UIManager>.instance.SetLoadingProgress(0.02f);
	}
	public void errorLogin()
	{
		this.initializing = false;
	}
	/// <summary>
	/// Balance, shop items and rewards are requested at once. Invoke finds Connect by its name
	/// string, so renaming Connect breaks this step, which runs 0.1 s later.
	/// </summary>
	public void onLoginComplete()
	{
		this.UpdateBalance();
		Request.requestShopItem();
		this.GetReward();
		base.Invoke("Connect", 0.1f);
		Singleton<UIManager>.instance.SetLoadingProgress(0.3f);
	}
	/// <summary>
	/// Clearing initializing lets a later Initilaize call try the login again.
	/// </summary>
	public void onLoginFailed()
	{
		this.initializing = false;
		Singleton<UIManager>.instance.SetLoadingProgress(0.5f);
	}
	public bool IsLoggedIn()
	{
		return Server.System.inst.isLoginned();
	}
	private void Logout()
	{
		Request.logout();
	}
	public void onLogoutComplete()
	{
	}
	public void Connect()
	{
		Request.connect();
		Singleton<UIManager>.instance.SetLoadingProgress(0.4f);
	}
	public void onUserConnect()
	{
		// initialized is set before CheckAd because CheckAd only asks the server when initialized
		// is true.
		this.initialized = true;
		this.CheckAd();
		// A linked player's fetch and sync run from onLinkFacebook, after the link that follows
		// every login.
		if (!this.IsFacebookLoggedIn())
		{
			this.initializing = false;
			this.GetAchieves();
			this.GetReward();
			this.GetNotice();
			if (!this.syncingDatas)
			{
				// Gives the sync up to 180 s. If the overlay times out, waitingFailed makes
				// SyncPlayData stop early.
				this.StartWaitingServer(180f);
				base.StartCoroutine(this.SyncPlayData());
			}
		}
		Singleton<UIManager>.instance.SetLoadingProgress(0.5f);
	}
	public void errorUserConnect(object data)
	{
		this.initializing = false;
		Singleton<UIManager>.instance.SetLoadingProgress(0.5f);
	}
	/// <summary>
	/// Reports true from local state only: start-up finished and the network reachable. Nothing is
	/// sent to the server.
	/// </summary>
	public bool IsConnecting()
	{
		bool result;
		if (this.Initialized() && Application.internetReachability != NetworkReachability.NotReachable)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}
	/// <summary>
	/// The overlay started here is closed by the sync that onLinkFacebook starts, by
	/// errorLinkFacebook, or by the 180 s timeout.
	/// </summary>
	public void FacebookLogin()
	{
		this.StartWaitingServer(180f);
		Request.link(true);
	}
	/// <summary>
	/// Same fetches as the unlinked branch of onUserConnect, plus mail and the friend list, which
	/// only a linked player gets. If a sync is already running, none is started and the overlay
	/// closes when that sync ends.
	/// </summary>
	public void onLinkFacebook()
	{
		this.initializing = false;
		this.GetAchieves();
		this.GetReward();
		this.GetNotice();
		this.GetMail();
		Request.getFriends();
		if (!this.syncingDatas)
		{
			this.StartWaitingServer(180f);
			base.StartCoroutine(this.SyncPlayData());
		}
	}
	public void errorLinkFacebook(object data)
	{
		this.EndWaitingServer();
	}
	public void FacebookLogOut()
	{
		this.StartWaitingServer(180f);
		Request.unlink();
	}
	/// <summary>
	/// Friend data belongs to the linked account and is dropped. The logout sync then pulls the
	/// server data of the device account into local storage.
	/// </summary>
	public void onUnlinkFacebook()
	{
		this.friends.Clear();
		this.fbFriends.Clear();
		if (!this.syncingDatas)
		{
			base.StartCoroutine(this.SyncPlayDataForLogout());
		}
	}
	public void errorUnlinkFacebook(object data)
	{
		this.EndWaitingServer();
	}
	/// <summary>
	/// Linked means logged in with a non-empty facebookId on the current player.
	/// </summary>
	public bool IsFacebookLoggedIn()
	{
		return this.IsLoggedIn() && !string.IsNullOrEmpty(Server.System.inst.currentUser.player.facebookId);
	}
	/// <summary>
	/// Waits for the account id, fetches server progress, compares it with local progress and
	/// applies one SyncMode. Every exit clears syncingDatas and ends the overlay, whether through
	/// timeout, cancellation, no change needed, or a finished sync.
	/// </summary>
	private IEnumerator SyncPlayData()
	{
		this.syncingDatas = true;
		// Polls once a frame until the server user has an id. This loop has no timeout of its own.
		string id = string.Empty;
		if (this.IsFacebookLoggedIn())
		{
			id = Server.System.inst.currentUser.player.facebookId;
			while (string.IsNullOrEmpty(id))
			{
				id = Server.System.inst.currentUser.player.facebookId;
				yield return null;
			}
		}
		else
		{
			id = Server.System.inst.currentUser.Username;
			while (string.IsNullOrEmpty(id))
			{
				id = Server.System.inst.currentUser.Username;
				yield return null;
			}
		}
		// A fresh FetchCheck keeps results from an earlier run out of this one. TrySyncDatas asks
		// for the scores and characters that the two sync callbacks collect.
		this.fetchCheck = new FetchCheck();
		this.TrySyncDatas();
		while (!this.fetchCheck.Completed)
		{
			if (this.waitingFailed)
			{
				this.syncingDatas = false;
				this.EndWaitingServer();
				yield break;
			}
			yield return null;
		}
		if (this.fetchCheck.Canceled)
		{
			this.syncingDatas = false;
			this.EndWaitingServer();
			yield break;
		}
		// Relies on onScoreSync sorting by stage. Scores for stages 1, 2, 3 with stage 3 cleared
		// give serverStage 3 + 1 = 4. With an extra stage-0 entry, that entry is removed and the
		// count drops by one first, which also gives 3. The value is capped at 100, and
		// clientStage is the number of local stage entries.
		int serverStage = (this.fetchCheck.scores.Count <= 0) ? 0 : this.fetchCheck.scores[this.fetchCheck.scores.Count - 1].stage;
		int clientStage = DataBank.stageDatas.Count;
		if (0 < serverStage)
		{
			if (this.fetchCheck.scores[0].stage == 0)
			{
				this.fetchCheck.scores.Remove(this.fetchCheck.scores[0]);
				serverStage--;
			}
			if (0 < this.fetchCheck.scores[this.fetchCheck.scores.Count - 1].countSuccess)
			{
				serverStage++;
			}
			if (100 < serverStage)
			{
				serverStage = 100;
			}
		}
		ServerManager.SyncMode syncMode = ServerManager.SyncMode.None;
		// Linked player, with nothing beyond stage 1 on either side, leaves data alone. On the
		// first link on this device, an equal or higher local count wins and is uploaded. With the
		// same Facebook id, the strictly higher side wins and a tie does nothing. With a different
		// id, server data always replaces local data. For example, client 5 and server 8 gives
		// FetchToClientFromServer.
		if (this.IsFacebookLoggedIn())
		{
			if (clientStage <= 1 && serverStage <= 1)
			{
				syncMode = ServerManager.SyncMode.None;
			}
			else if (string.IsNullOrEmpty(this.fbId))
			{
				this.fbId = id;
				PlayerPrefs.SetString(this.FB_ID, this.fbId);
				if (serverStage <= clientStage)
				{
					syncMode = ServerManager.SyncMode.FetchToServerFromClient;
				}
				else if (clientStage < serverStage)
				{
					syncMode = ServerManager.SyncMode.FetchToClientFromServer;
				}
			}
			else if (this.fbId.Equals(id))
			{
				if (serverStage < clientStage)
				{
					syncMode = ServerManager.SyncMode.FetchToServerFromClient;
				}
				else if (clientStage < serverStage)
				{
					syncMode = ServerManager.SyncMode.FetchToClientFromServer;
				}
			}
			else
			{
				this.fbId = id;
				PlayerPrefs.SetString(this.FB_ID, this.fbId);
				syncMode = ServerManager.SyncMode.FetchToClientFromServer;
			}
		}
		else if (this.userId.Equals(id))
		{
			if (clientStage <= 1 && serverStage <= 1)
			{
				syncMode = ServerManager.SyncMode.None;
			}
			else if (serverStage < clientStage)
			{
				syncMode = ServerManager.SyncMode.FetchToServerFromClient;
			}
			else if (clientStage < serverStage)
			{
				syncMode = ServerManager.SyncMode.FetchToClientFromServer;
			}
		}
		// Fallback when no direction was chosen. It uploads when the server list has fewer entries
		// than its last stage number, for example 3 entries ending at stage 5, or when any cleared
		// local stage has a best score of 0.
		if (syncMode == ServerManager.SyncMode.None)
		{
			if (clientStage <= 1 && serverStage <= 1)
			{
				syncMode = ServerManager.SyncMode.None;
			}
			else if (this.fetchCheck.scores.Count < this.fetchCheck.scores[this.fetchCheck.scores.Count - 1].stage)
			{
				syncMode = ServerManager.SyncMode.FetchToServerFromClient;
			}
			else
			{
				for (int i = 0; i < DataBank.stageDatas.Count; i++)
				{
					StageData data = DataBank.stageDatas[i];
					if (data.cCleared && data.cBestScore == 0.0)
					{
						syncMode = ServerManager.SyncMode.FetchToServerFromClient;
						// Setting i to Count ends the loop after the first match.
						i = DataBank.stageDatas.Count;
					}
				}
			}
		}
		if (syncMode == ServerManager.SyncMode.None)
		{
			this.syncingDatas = false;
			this.EndWaitingServer();
		}
		else
		{
			// SyncStage reads star values from StageInfoList.SP, so the coroutine waits for it to
			// exist.
			while (StageInfoList.SP == null)
			{
				yield return null;
			}
			// Stages go first, then heroes, then PrepareCharacterForLastStage, which runs once
			// both are in place.
			this.SyncStage(syncMode);
			this.SyncCharacter(syncMode);
			CharacterManager.PrepareCharacterForLastStage();
			this.syncingDatas = false;
			this.EndWaitingServer();
			// After pulling server data while the stage scene is open, the scene is reloaded with
			// the selection and pending moves reset, so the screen shows the new data.
			if (syncMode == ServerManager.SyncMode.FetchToClientFromServer && Application.loadedLevelName == Singleton<GameManager>.instance.SCENE_NAME_STAGE_SCENE)
			{
				Singleton<GameManager>.instance.FinallySelectedStage = -1;
				Singleton<GameManager>.instance.ReservedMovingProfile = false;
				Singleton<GameManager>.instance.ReservedLoadingNextStage = false;
				Singleton<GameManager>.instance.ChangeScene(Singleton<GameManager>.instance.SCENE_NAME_STAGE_SCENE);
			}
		}
	}
	/// <summary>
	/// Same fetch and abort rules as SyncPlayData, without the stage comparison. When the server
	/// username equals the local userId, it always pulls from the server; otherwise it changes
	/// nothing.
	/// </summary>
	private IEnumerator SyncPlayDataForLogout()
	{
		this.syncingDatas = true;
		string id = Server.System.inst.currentUser.Username;
		while (string.IsNullOrEmpty(id))
		{
			id = Server.System.inst.currentUser.Username;
			yield return null;
		}
		this.fetchCheck = new FetchCheck();
		this.TrySyncDatas();
		while (!this.fetchCheck.Completed)
		{
			if (this.waitingFailed)
			{
				this.syncingDatas = false;
				this.EndWaitingServer();
				yield break;
			}
			yield return null;
		}
		if (this.fetchCheck.Canceled)
		{
			this.syncingDatas = false;
			this.EndWaitingServer();
			yield break;
		}
		ServerManager.SyncMode syncMode = ServerManager.SyncMode.None;
		if (this.userId.Equals(id))
		{
			syncMode = ServerManager.SyncMode.FetchToClientFromServer;
		}
		if (syncMode == ServerManager.SyncMode.None)
		{
			this.syncingDatas = false;
			this.EndWaitingServer();
		}
		else
		{
			while (StageInfoList.SP == null)
			{
				yield return null;
			}
			this.SyncStage(syncMode);
			this.SyncCharacter(syncMode);
			CharacterManager.PrepareCharacterForLastStage();
			this.syncingDatas = false;
			this.EndWaitingServer();
			if (syncMode == ServerManager.SyncMode.FetchToClientFromServer && Application.loadedLevelName == Singleton<GameManager>.instance.SCENE_NAME_STAGE_SCENE)
			{
				// Closes the top popup before the stage scene reloads.
				Singleton<PopupManager>.instance.CloseLastPopup();
				Singleton<GameManager>.instance.FinallySelectedStage = -1;
				Singleton<GameManager>.instance.ReservedMovingProfile = false;
				Singleton<GameManager>.instance.ReservedLoadingNextStage = false;
				Singleton<GameManager>.instance.ChangeScene(Singleton<GameManager>.instance.SCENE_NAME_STAGE_SCENE);
			}
		}
	}
	private void SyncStage(ServerManager.SyncMode syncMode)
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("Stage sync logs Start.");
		if (syncMode == ServerManager.SyncMode.FetchToClientFromServer)
		{
			sb.AppendLine("Start sync stage to Client from Server.");
			sb.AppendLine("target stage count = " + this.fetchCheck.scores.Count);
			// Download path. Local stages and character appearance are reset and the opening cut
			// scene is marked played; then the sorted server scores are replayed in order.
			DataBank.InitializeStageDatas();
			CharacterManager.InitCharacterAppearance();
			CutSceneManager.SetCutScenePlayed(EnumCutScene.opening);
			int syncedStage = 0;
			StageInitialInfo stageInfo = null;
			for (int j = 0; j < this.fetchCheck.scores.Count; j++)
			{
				Score score = this.fetchCheck.scores[j];
				// Fills gaps in the server list. If the last synced stage was 2 and the next score
				// is for stage 5, stages 3 and 4 are marked cleared with their three-star score
				// and queued for upload. The stage info check skips only the score and the upload.
				if (1 < score.stage - syncedStage)
				{
					for (int l = syncedStage + 1; l < score.stage; l++)
					{
						int lostStage = l;
						StageData satageData = DataBank.GetSatageData(lostStage - 1);
						satageData.cCleared = true;
						stageInfo = StageInfoList.SP.GetStageInfo(lostStage);
						if (stageInfo != null)
						{
							satageData.cBestScore = stageInfo.stageInfoBundle.star3Value;
							this.completeStageDataQueue.Enqueue(new CompletedStageData(string.Empty, lostStage, stageInfo.stageInfoBundle.star3Value, 0, new List<Server.Character>()));
						}
						sb.AppendLine("Lost stage recovered = " + lostStage + " score = " + satageData.cBestScore);
					}
				}
				syncedStage = score.stage;
				// Only stages 1..100 are applied; DataBank indexes are zero-based, hence syncedStage - 1.
				if (syncedStage > 0 && syncedStage <= 100)
				{
					StageData syncedStageData = DataBank.GetSatageData(syncedStage - 1);
					sb.AppendLine("stage number : {" + syncedStage + "} sync began.");
					// A score entry counts as cleared only with at least one success. Otherwise
					// the stage entry is left as the reset made it.
					if (0 < score.countSuccess)
					{
						syncedStageData.cCleared = true;
						syncedStageData.cBestScore = score.scoreMax;
						if (j == this.fetchCheck.scores.Count - 1 && syncedStage < 100)
						{
							DataBank.GetSatageData(syncedStage);
						}
						CutSceneManager.SetCutScenePlayed(syncedStage);
						sb.AppendLine("stage number : {" + syncedStage + "} sync success.");
					}
					else
					{
						sb.AppendLine("stage number : {" + syncedStage + "} sync success. but not cleared!!");
					}
					stageInfo = StageInfoList.SP.GetStageInfo(syncedStage);
					if (stageInfo != null)
					{
						// Appearance is applied stage by stage, so the last synced stage's bundle
						// is the one that stays in effect.
						CharacterManager.SetAppearanceForStage(new StageInfoBundle(stageInfo.stageInfoBundle));
					}
				}
			}
			sb.AppendLine("End sync stage to Client from Server.");
			sb.AppendLine("Last ceared stage number" + syncedStage);
			DataBank.SaveStageDatas();
		}
		else if (syncMode == ServerManager.SyncMode.FetchToServerFromClient)
		{
			// Upload path. Local stage k is stage cIndex + 1. With four local entries where stages
			// 1 to 3 are cleared and 4 is not, stages 1 to 3 are queued unless the server already
			// holds the same score, and stage 4 is reported as not cleared.
			List<StageData> list = DataBank.stageDatas;
			sb.AppendLine("Start sync stage to Server from Client.");
			sb.AppendLine("target stage count = " + list.Count);
			int lastUploadedStage = 0;
			for (int k = 0; k < list.Count; k++)
			{
				StageData stageData = list[k];
				int stageNumber = stageData.cIndex + 1;
				// A zero local best score of a stage that is uploaded (below) is replaced by the
				// stage's three-star value, both for the upload and in local data.
				int bestScore = (int)stageData.cBestScore;
				if (bestScore == 0 && (stageData.cCleared || k < list.Count - 1))
				{
					StageInitialInfo stageInfo = StageInfoList.SP.GetStageInfo(stageNumber);
					if (stageInfo != null)
					{
						bestScore = stageInfo.stageInfoBundle.star3Value;
						stageData.cBestScore = bestScore;
					}
				}
				// No server score for the stage gives null, so the stage is uploaded.
				Score serverScore = this.fetchCheck.scores.Find((Score score) => score.stage == stageNumber);
				if (serverScore != null && serverScore.scoreMax == bestScore)
				{
					sb.AppendLine("stage number : {" + stageNumber + "} pass.");
				}
				else
				{
					sb.AppendLine("stage number : {" + stageNumber + "} sync began.");
					// Every entry except the last local one counts as played. The last entry is
					// uploaded only if it is cleared.
					if (stageData.cCleared || k < list.Count - 1)
					{
						this.completeStageDataQueue.Enqueue(new CompletedStageData(string.Empty, stageNumber, bestScore, 0, new List<Server.Character>()));
						lastUploadedStage = stageNumber;
						sb.AppendLine(string.Concat(new object[]
						{
							"stage number : {",
							stageNumber,
							"} sync success. best score : {",
							bestScore,
							"}."
						}));
					}
					else
					{
						sb.AppendLine("stage number : {" + stageNumber + "} stage is not cleared.");
					}
				}
			}
			sb.AppendLine("End sync stage to Server from Client.");
			sb.AppendLine("Last ceared stage number" + lastUploadedStage);
		}
		sb.AppendLine("Stage sync logs End.");
	}
	/// <summary>
	/// Download rebuilds the hero list from the server characters, creating one hero per entry
	/// whose type is not empty. Enum.Parse throws for a type name that is not a Hero.ClassType
	/// member.
	/// </summary>
	private void SyncCharacter(ServerManager.SyncMode syncMode)
	{
		List<HeroData> list = DataBank.heroDatas;
		if (syncMode == ServerManager.SyncMode.FetchToClientFromServer)
		{
			DataBank.InitializeHeroDatas();
			for (int i = 0; i < this.fetchCheck.characters.Count; i++)
			{
				Server.Character data = this.fetchCheck.characters[i];
				if (!string.IsNullOrEmpty(data.type))
				{
					Hero.ClassType classType = (Hero.ClassType)Enum.Parse(typeof(Hero.ClassType), data.type);
					HeroData heroData = DataBank.MakeHeroData(classType);
					heroData.cUsable = true;
					heroData.cLevelW = data.level;
					heroData.cWeapon = data.weapon;
					heroData.cArmor = data.armor;
					heroData.cSkill = data.skill;
				}
			}
		}
		else if (syncMode == ServerManager.SyncMode.FetchToServerFromClient)
		{
			for (int j = 0; j < list.Count; j++)
			{
				HeroData clientHero = list[j];
				// Local heroes are merged into the fetched server list by class name, and a hero
				// the server does not have gets a new entry of its own.
				Server.Character character = this.fetchCheck.characters.Find((Server.Character serverHero) => serverHero.type == clientHero.classType.ToString());
				if (character == null)
				{
					character = new Server.Character();
					character.owner = Server.System.inst.currentUser.player;
					character.type = clientHero.classType.ToString();
					this.fetchCheck.characters.Add(character);
				}
				character.level = clientHero.cLevelR;
				character.weapon = clientHero.cWeapon;
				character.armor = clientHero.cArmor;
				character.skill = clientHero.cSkill;
			}
			// The merged hero list is sent once, with a stage number one below GetPlayHighestStage
			// and at least 1. A highest stage of 7 sends 6, and 1 sends 1. The call skips the
			// Update queue.
			int stageNumber = Mathf.Max(1, DataBank.GetPlayHighestStage() - 1);
			Request.completeStage(string.Empty, stageNumber, 0, 0, this.fetchCheck.characters);
		}
	}
	public void TrySyncDatas()
	{
		Request.syncProgress();
	}
	/// <summary>
	/// A null response or null list cancels the whole sync. Otherwise the scores are added and
	/// sorted by ascending stage, which SyncPlayData and SyncStage rely on when they read the first
	/// and last entries.
	/// </summary>
	public void onScoreSync(Server.Response.SyncScore syncScore)
	{
		if (syncScore == null)
		{
			this.fetchCheck.Canceled = true;
			return;
		}
		if (syncScore.scores == null)
		{
			this.fetchCheck.Canceled = true;
			return;
		}
		foreach (Score current in syncScore.scores)
		{
			this.fetchCheck.scores.Add(current);
		}
		this.fetchCheck.scores.Sort((Score x, Score y) => x.stage.CompareTo(y.stage));
		this.fetchCheck.CompleteStage = true;
	}
	/// <summary>
	/// Same cancel rule as onScoreSync. Characters are added in the order the server sent them.
	/// </summary>
	public void onCharacterSync(Server.Response.SyncCharacter syncCharacter)
	{
		if (syncCharacter == null)
		{
			this.fetchCheck.Canceled = true;
			return;
		}
		if (syncCharacter.characters == null)
		{
			this.fetchCheck.Canceled = true;
			return;
		}
		foreach (Server.Character current in syncCharacter.characters)
		{
			this.fetchCheck.characters.Add(current);
		}
		this.fetchCheck.CompleteCharacter = true;
	}
	public List<Server.Friend> GetDDDFriendsList()
	{
		return this.friends;
	}
	/// <summary>
	/// The friends are in: the other receivers of this message (the stage map, the heart request
	/// popup) read them from here.
	/// </summary>
	public void onFriendSyncComplete(Server.Response.FriendGet respFriend)
	{
		// friends takes the response's list object, while fbFriends keeps its own list object and
		// only has its contents replaced, so a caller holding cFbFriends sees the new entries.
		this.friends = respFriend.friends;
		this.fbFriends.Clear();
		this.fbFriends.AddRange(respFriend.fbFriends);
	}
	public void RequestHeart(Friend friend)
	{
		Request.requestHeart(friend);
	}
	/// <summary>
	/// The stage number is recorded before the server answers. The play key arrives later in
	/// onGameStartApproved, and the difficulty is requested alongside.
	/// </summary>
	public void GameStageStart(int number)
	{
		this.currentPlayNumber = number;
		Request.startStage(this.currentPlayNumber);
		this.GetDifficulty(this.currentPlayNumber);
	}
	private void GetDifficulty(int stage)
	{
		Request.getDifficulty(stage);
	}
	public void onGameStartApproved(object data)
	{
		this.currentPlayKey = data.ToString();
	}
	public void errorGameStart(object data)
	{
		// With the number back at -1, a later complete or fail call for this play sends nothing.
		this.currentPlayNumber = -1;
		this.currentPlayKey = string.Empty;
	}
	/// <summary>
	/// Sends every local hero with the result, using whatever play key is set at that moment, which
	/// is empty if onGameStartApproved has not arrived. currentPlayNumber is not reset here.
	/// </summary>
	public void CompleteGameStage(int score, int time)
	{
		if (!this.initialized || Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}
		if (this.currentPlayNumber == -1)
		{
			return;
		}
		List<HeroData> list = DataBank.heroDatas;
		List<Server.Character> characters = new List<Server.Character>();
		for (int i = 0; i < list.Count; i++)
		{
			HeroData heroData = list[i];
			Server.Character character = new Server.Character();
			character.owner = Server.System.inst.currentUser.player;
			character.type = heroData.classType.ToString();
			character.level = heroData.cLevelR;
			character.weapon = heroData.cWeapon;
			character.armor = heroData.cArmor;
			character.skill = heroData.cSkill;
			characters.Add(character);
		}
		Request.completeStage(this.currentPlayKey, this.currentPlayNumber, score, time, characters);
	}
	public void onStageComplete()
	{
        // The floor at zero matters because completeStage calls made directly by CompleteGameStage
        // and SyncCharacter were never counted, yet their replies also arrive here.
        if (0 < this.syncingCompleteDataCount)
        {
            this.syncingCompleteDataCount--;
        }
	}
	public void errorStageComplete(object data)
	{
        if (0 < this.syncingCompleteDataCount)
        {
			this.syncingCompleteDataCount--;
        }
	}
	public void FailGameStage(int time)
	{
		if (!this.initialized || Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}
		if (this.currentPlayNumber == -1)
		{
			return;
		}
		Request.failStage(this.currentPlayKey, this.currentPlayNumber, time);
	}
	public void errorStageFail(object data)
	{
		this.PrintErrorMessage("errorStageFail", data.ToString());
	}
	/// <summary>
	/// The receipt is saved before parsing. It must be a JSON object with Store, TransactionID and
	/// Payload entries; only GooglePlay and AppleAppStore lead to a request, yet currentGemRequest
	/// is set either way.
	/// </summary>
	public void PurchaseGem(string receipt, PurchaseGemRequest product)
	{
		this.LastReceipt = receipt;
		Dictionary<string, object> dictionary = JsonReader.Deserialize<Dictionary<string, object>>(receipt);
		string store = dictionary["Store"] as string;
		string transactionId = dictionary["TransactionID"] as string;
		string payload = dictionary["Payload"] as string;
		if (store.Equals("GooglePlay"))
		{
			Request.purchaseCash(Store.Google, transactionId, payload);
		}
		else if (store.Equals("AppleAppStore"))
		{
			Request.purchaseCash(Store.Apple, transactionId, payload);
		}
		this.currentGemRequest = product;
	}
	/// <summary>
	/// Sends only the product name. currentGemRequest is not set and no overlay is started.
	/// </summary>
	public void PurchaseGem(PurchaseGemRequest product)
	{
		Request.purchaseCash(product.ToString());
	}
	public void onPurchaseCash(object data)
	{
		Debug.logger.Log("ServerManager => onPurchaseCash");
		this.UpdateBalance();
		this.EndWaitingServer(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_001"), string.Empty, null, null);
		this.currentGemRequest = PurchaseGemRequest.None;
		Singleton<GameManager>.instance.SetBuyCount(false);
	}
	public void errorPurchaseCash(object data)
	{
        this.PrintErrorMessage("errorPurchaseCash", data.ToString());
		this.EndWaitingServer(Singleton<DataManager>.instance.GetVaule("shop_event_exception_title"), "billing check fail", null, null);
		this.currentGemRequest = PurchaseGemRequest.None;
	}
	/// <summary>
	/// The overlay starts after the request is sent, and the reply handler reads
	/// currentItemRequest.
	/// </summary>
	public void PurchaseItem(PurchaseItemRequest type)
	{
		Request.purchaseItem(type.ToString());
		this.StartWaitingServer(15f);
		this.currentItemRequest = type;
	}
	/// <summary>
	/// Package lengths match the hours in their messages: the starter package adds 1 hour, master
	/// adds 1 day (24), and hall of fame adds 4 days (96). The hall of fame popup button opens a
	/// support email. With no item request pending, text stays empty, so only the overlay closes
	/// and the sound plays.
	/// </summary>
	public void onPurchase()
	{
		Debug.logger.Log("ServerManager => onPurchase");
		this.UpdateBalance();
		string text = string.Empty;
		string subText = string.Empty;
		string btnText = string.Empty;
		Action buttonAction = null;
		if (this.currentItemRequest != PurchaseItemRequest.None)
		{
			if (this.currentItemRequest == PurchaseItemRequest.item_starter_pkg)
			{
				TimeSpan timeSpan = new TimeSpan(0, 1, 0, 0);
				Singleton<GameManager>.instance.AddFixedTermItem(timeSpan.Ticks);
				text = string.Format(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_006"), 1);
			}
			else if (this.currentItemRequest == PurchaseItemRequest.item_master_pkg)
			{
				TimeSpan timeSpan2 = new TimeSpan(1, 0, 0, 0);
				Singleton<GameManager>.instance.AddFixedTermItem(timeSpan2.Ticks);
				text = string.Format(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_006"), 24);
			}
			else if (this.currentItemRequest == PurchaseItemRequest.item_halloffame_pkg)
			{
				TimeSpan timeSpan3 = new TimeSpan(4, 0, 0, 0);
				Singleton<GameManager>.instance.AddFixedTermItem(timeSpan3.Ticks);
				text = string.Format(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_006"), 96);
				subText = Singleton<DataManager>.instance.GetVaule("shop_buy_msg_011");
				btnText = Singleton<DataManager>.instance.GetVaule("btn4");
				buttonAction = delegate
				{
					this.SendEmail(Singleton<DataManager>.instance.GetVaule("mail_msg_03"), Singleton<DataManager>.instance.GetVaule("mail_msg_04"));
				};
			}
			else
			{
				text = Singleton<DataManager>.instance.GetVaule("shop_buy_msg_004");
			}
			Singleton<GameManager>.instance.SetBuyCount(false);
			this.currentItemRequest = PurchaseItemRequest.None;
		}
		this.EndWaitingServer(text, subText, btnText, buttonAction);
		Singleton<SoundManager>.instance.PlaySound(EffectSound.ui_purchase, 1f, SoundChannel.System);
	}
	public void PurchaseFunction(PurchaseFunctionRequest type)
	{
		Request.purchaseFunction(type.ToString());
		this.StartWaitingServer(15f);
		this.currentFunctionRequest = type;
	}
	public void PurchaseFunction(PurchaseFunctionRequest type, int count, int price)
	{
		Request.purchaseFunction(type.ToString(), count, price);
		this.StartWaitingServer(15f);
		this.currentFunctionRequest = type;
	}
	/// <summary>
	/// Results are matched by name. The time_plus, revive and stage_pass actions run only when the
	/// player confirms the popup. Fever items add 5 hearts and half the minutes their name
	/// suggests, for example fever_1h adds 30 minutes and shows 30. An unmatched name shows no
	/// popup, and the overlay stays until its 15 s timeout.
	/// </summary>
	public void onExecuteFunction(object data)
	{
		Debug.logger.Log("ServerManager => onExecuteFunction");
		this.UpdateBalance();
		Server.Response.Function function = data as Server.Response.Function;
		if (function.function == PurchaseFunctionResult.time_plus.ToString())
		{
			Action buttonAction = delegate
			{
				GameTimer.SP.RefillTime();
				PlayManager.SP.cFuncTimeCount++;
			};
			this.EndWaitingServer(string.Format(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_008"), 20), string.Empty, string.Empty, buttonAction);
		}
		else if (function.function == PurchaseFunctionResult.heart_fill.ToString())
		{
			Singleton<GameManager>.instance.AddHeart(5);
			this.EndWaitingServer(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_003"), string.Empty, null, null);
		}
		else if (function.function == PurchaseFunctionResult.revive.ToString())
		{
			Action buttonAction2 = delegate
			{
				PlayManager.SP.StartReviveRetry(0.5f);
				PlayManager.SP.cFuncReviveCount++;
			};
			this.EndWaitingServer(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_0012"), string.Empty, string.Empty, buttonAction2);
		}
		else if (function.function == PurchaseFunctionResult.stage_pass.ToString())
		{
			Action buttonAction3 = delegate
			{
				Singleton<GameManager>.instance.JumpUsedCount++;
				// The jump starts 0.01 s after the confirm, through the coroutine helper below.
				this.StartReserveAction(0.01f, new Action(PlayManager.SP.StartJumpStage));
			};
			this.EndWaitingServer(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_009"), string.Empty, string.Empty, buttonAction3);
		}
		else if (function.function == PurchaseFunctionResult.half_heart_24.ToString())
		{
			TimeSpan timeSpan = new TimeSpan(1, 0, 0, 0);
			Singleton<GameManager>.instance.AddFixedTermItem(timeSpan.Ticks);
			this.EndWaitingServer(string.Format(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_005"), 24), string.Empty, null, null);
		}
		else if (function.function == PurchaseFunctionResult.fever_30m.ToString())
		{
			Singleton<GameManager>.instance.AddHeart(5);
			TimeSpan timeSpan2 = new TimeSpan(0, 0, 15, 0);
			Singleton<GameManager>.instance.AddFeverTimeItem(timeSpan2.Ticks);
			this.EndWaitingServer(string.Format(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_010"), new object[]
			{
				string.Format(Singleton<DataManager>.instance.GetVaule("name_shop_item_0011"), 15),
				Singleton<DataManager>.instance.GetVaule("mail_tap1"),
				Singleton<DataManager>.instance.GetVaule("name_shop_item_0003"),
				Singleton<DataManager>.instance.GetVaule("name_shop_item_0004")
			}), string.Empty, null, null);
		}
		else if (function.function == PurchaseFunctionResult.fever_1h.ToString())
		{
			Singleton<GameManager>.instance.AddHeart(5);
			TimeSpan timeSpan3 = new TimeSpan(0, 0, 30, 0);
			Singleton<GameManager>.instance.AddFeverTimeItem(timeSpan3.Ticks);
			this.EndWaitingServer(string.Format(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_010"), new object[]
			{
				string.Format(Singleton<DataManager>.instance.GetVaule("name_shop_item_0011"), 30),
				Singleton<DataManager>.instance.GetVaule("mail_tap1"),
				Singleton<DataManager>.instance.GetVaule("name_shop_item_0003"),
				Singleton<DataManager>.instance.GetVaule("name_shop_item_0004")
			}), string.Empty, null, null);
		}
		else if (function.function == PurchaseFunctionResult.fever_2h.ToString())
		{
			Singleton<GameManager>.instance.AddHeart(5);
			TimeSpan timeSpan4 = new TimeSpan(0, 1, 0, 0);
			Singleton<GameManager>.instance.AddFeverTimeItem(timeSpan4.Ticks);
			this.EndWaitingServer(string.Format(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_010"), new object[]
			{
				string.Format(Singleton<DataManager>.instance.GetVaule("name_shop_item_0011"), 60),
				Singleton<DataManager>.instance.GetVaule("mail_tap1"),
				Singleton<DataManager>.instance.GetVaule("name_shop_item_0003"),
				Singleton<DataManager>.instance.GetVaule("name_shop_item_0004")
			}), string.Empty, null, null);
		}
		this.currentFunctionRequest = PurchaseFunctionRequest.None;
		Singleton<SoundManager>.instance.PlaySound(EffectSound.ui_purchase, 1f, SoundChannel.System);
		// The buy count is updated only when the reply reports a count above zero.
		if (function.count > 0)
		{
			Singleton<GameManager>.instance.SetBuyCount(false);
		}
	}
	/// <summary>
	/// Shared error path for item and function purchases. If a time purchase fails while the game
	/// timer is stopped, confirming the message resumes time.
	/// </summary>
	public void errorPurchase(object data)
	{
		Action buttonAction = null;
		if (this.currentFunctionRequest == PurchaseFunctionRequest.func_time_plus && GameTimer.SP.cStopped)
		{
			buttonAction = delegate
			{
				PlayManager.SP.ResumeTime();
			};
		}
		this.EndWaitingServer(Singleton<DataManager>.instance.GetVaule("shop_event_exception_title"), data as string, string.Empty, buttonAction);
		this.currentItemRequest = PurchaseItemRequest.None;
		this.currentFunctionRequest = PurchaseFunctionRequest.None;
	}
	public void CheckAd()
	{
		if (!this.initialized || Application.internetReachability == NetworkReachability.NotReachable)
		{
			this.watchableAds = AdsWatchable.unknown;
			return;
		}
		Request.checkAd();
	}
	public void onCheckAd()
	{
		this.watchableAds = AdsWatchable.can;
	}
	public void errorCheckAd(object data)
	{
		this.watchableAds = AdsWatchable.cannot;
	}
	/// <summary>
	/// The benefit type is stored before the request so that onPlayAd knows what to give.
	/// </summary>
	public void PlayAd(BenefitAdsType type)
	{
		this.currentAdsBenefitType = type;
		this.StartWaitingServer(15f);
		Request.playAd(type.ToString());
	}
	public void onPlayAd()
	{
		// The gem amount shown comes from the cash item whose dataId equals gem_ad.ToString(), or
		// 0 if there is none. Revive and heart benefits apply on confirm. Ad availability is
		// checked again at the end.
		this.UpdateBalance();
		if (this.currentAdsBenefitType == BenefitAdsType.gem)
		{
			int gemCount = 0;
			Server.DataCashItem dataCashItem = Server.System.inst.cashItems.Find((Server.DataCashItem item) => item.dataId == PurchaseGemRequest.gem_ad.ToString());
			if (dataCashItem != null)
			{
				gemCount = dataCashItem.count;
			}
			this.ShowMessagePopup(string.Format(Singleton<DataManager>.instance.GetVaule("ads_get_msg"), gemCount), string.Empty, string.Empty, null);
		}
		else if (this.currentAdsBenefitType == BenefitAdsType.revive)
		{
			this.ShowMessagePopup(Singleton<DataManager>.instance.GetVaule("shop_buy_msg_0012"), string.Empty, string.Empty, delegate
			{
				PlayManager.SP.StartReviveRetry(0.5f);
			});
		}
		else if (this.currentAdsBenefitType == BenefitAdsType.heart)
		{
			this.ShowMessagePopup(Singleton<DataManager>.instance.GetVaule("advertise_msg_005"), string.Empty, string.Empty, delegate
			{
				Singleton<GameManager>.instance.AddHeart(1);
			});
		}
		this.EndWaitingServer();
		this.currentAdsBenefitType = BenefitAdsType.None;
		this.CheckAd();
	}
	public void errorPlayAd(object data)
	{
		this.EndWaitingServer(Singleton<DataManager>.instance.GetVaule("alert_cancel_video"), data.ToString(), null, null);
		this.currentAdsBenefitType = BenefitAdsType.None;
	}
	public void UseItem(ItemType type)
	{
		Request.useItem(type, 1);
	}
	/// <summary>
	/// data is the item name, compared with the ItemType names. Other names only refresh the
	/// balance.
	/// </summary>
	public void onItemUse(object data)
	{
		this.UpdateBalance();
		string itemName = data.ToString();
		if (itemName == ItemType.Revive.ToString())
		{
			PlayManager.SP.StartReviveRetry(0.5f);
		}
		else if (itemName == ItemType.Time.ToString())
		{
			GameTimer.SP.RefillTime();
		}
	}
	/// <summary>
	/// Time is paused while the error message is shown and resumes when the player confirms.
	/// </summary>
	public void errorItemUse(object data)
	{
		string message = data.ToString();
		PlayManager.SP.PauseTime();
		Action buttonAction = delegate
		{
			PlayManager.SP.ResumeTime();
		};
		this.EndWaitingServer(Singleton<DataManager>.instance.GetVaule("shop_event_exception_title"), message, string.Empty, buttonAction);
	}
	public void GetAchieves()
	{
		if (this.syncingAchieve)
		{
			return;
		}
		this.syncingAchieve = true;
		Request.getAchieves();
	}
	/// <summary>
	/// An id with an underscore ends in a one-digit tier: "Name_3" gives tier index 2 and base
	/// "Name", because the last character is parsed and the last two are dropped. The base must be
	/// an AchievementType name, or Enum.Parse throws. Achievements that GetAchievementInfomation
	/// does not return are skipped.
	/// </summary>
	public void onAchieveGet(Server.Response.AchieveGet respAchieve)
	{
		this.syncingAchieve = false;
		for (int i = 0; i < respAchieve.achieves.Count; i++)
		{
			Achieve achieve = respAchieve.achieves[i];
			string str = achieve.achieveId;
			int tierIndex = 0;
			if (str.Contains("_"))
			{
				tierIndex = Convert.ToInt32(new string(str[str.Length - 1], 1)) - 1;
				str = str.Substring(0, str.Length - 2);
			}
			AchievementType achievementType = (AchievementType)Enum.Parse(typeof(AchievementType), str);
			AchievementInfomation information = Singleton<AchievementDataList>.instance.GetAchievementInfomation(achievementType, tierIndex);
			if (information != null)
			{
				information.status_ = (AchieveStatus)achieve.status;
			}
		}
	}
	public void errorAchieveGet(object data)
	{
		this.syncingAchieve = false;
		this.PrintErrorMessage("errorAchieveGet", data.ToString());
	}
	public void CompleteAchieve(string id)
	{
		if (!this.initialized || Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}
		Request.completeAchieve(id);
	}
	public void onAchieveComplete(object data)
	{
	}
	public void errorAchieveComplete(object data)
	{
		this.PrintErrorMessage("errorAchieveComplete", data.ToString());
	}
	public void ClaimAchieve(string id)
	{
		this.StartWaitingServer(15f);
		Request.claimAchieve(id);
	}
	/// <summary>
	/// Uses the same id parsing as onAchieveGet, then marks the tier Claimed and refreshes the
	/// balance.
	/// </summary>
	public void onAchieveClaim(object data)
	{
		string text = data.ToString();
		int tierIndex = 0;
		if (text.Contains("_"))
		{
			tierIndex = Convert.ToInt32(new string(text[text.Length - 1], 1)) - 1;
			text = text.Substring(0, text.Length - 2);
		}
		AchievementType achievementType = (AchievementType)Enum.Parse(typeof(AchievementType), text);
		AchievementInfomation information = Singleton<AchievementDataList>.instance.GetAchievementInfomation(achievementType, tierIndex);
		if (information != null)
		{
			information.status_ = AchieveStatus.Claimed;
		}
		this.EndWaitingServer();
		this.UpdateBalance();
	}
	public void errorAchieveClaim(object data)
	{
		this.PrintErrorMessage("errorAchieveClaim", data.ToString());
		this.EndWaitingServer();
	}
	/// <summary>
	/// Mail is fetched only for a linked player. The overlay ends when the mail, reward and notice
	/// flags are all clear, or when its 15 s timeout runs out.
	/// </summary>
	public void SyncMailbox()
	{
		this.StartWaitingServer(15f);
		if (this.IsFacebookLoggedIn())
		{
			this.GetMail();
		}
		this.GetReward();
		this.GetNotice();
		base.StartCoroutine(this.CheckingSyncMailbox());
	}
	private IEnumerator CheckingSyncMailbox()
	{
		while (this.syncingMail || this.syncingReward || this.syncingNotice)
		{
			yield return null;
		}
		this.EndWaitingServer();
	}
	public void GetMail()
	{
		if (this.syncingMail)
		{
			return;
		}
		this.syncingMail = true;
		Request.getMail();
	}
	public void onMailGet(Server.Response.MailGet respMail)
	{
		this.syncingMail = false;
		if (respMail == null)
		{
			return;
		}
		if (respMail.mails == null)
		{
			return;
		}
		Singleton<GameManager>.instance.ReceivedMail(EnumMailType.heart, respMail.mails.Count, null);
		Singleton<UIManager>.instance.UpdateNewIcon();
	}
	public void errorMailGet(object data)
	{
		this.syncingMail = false;
	}
	/// <summary>
	/// A second claim of the same mail keeps the first stored type.
	/// </summary>
	public void ClaimMail(Server.Mail mail)
	{
		this.StartWaitingServer(15f);
		if (!this.mailTypeContainer.ContainsKey(mail.ObjectId))
		{
			this.mailTypeContainer.Add(mail.ObjectId, mail.type);
		}
		Request.claimMail(mail);
	}
	/// <summary>
	/// Only HeartSend mail adds a heart. An unknown id just closes the overlay, and the entry is
	/// removed so the dictionary does not grow.
	/// </summary>
	public void onMailClaim(object data)
	{
		string key = data.ToString();
		if (this.mailTypeContainer.ContainsKey(key))
		{
			if (this.mailTypeContainer[key] == MailType.HeartSend)
			{
				Singleton<GameManager>.instance.AddHeart(1);
			}
			this.mailTypeContainer.Remove(key);
		}
		this.EndWaitingServer();
	}
	public void errorMailClaim(object data)
	{
		this.PrintErrorMessage("mailClaim", data.ToString());
		this.EndWaitingServer();
	}
	public void GetReward()
	{
		if (this.syncingReward)
		{
			return;
		}
		this.syncingReward = true;
		Request.getReward();
	}
	public void onRewardGet(Server.Response.RewardGet respReward)
	{
		this.syncingReward = false;
		if (respReward == null)
		{
			return;
		}
		if (respReward.rewards == null)
		{
			return;
		}
		Singleton<GameManager>.instance.ReceivedMail(EnumMailType.reward, respReward.rewards.Count, null);
		Singleton<UIManager>.instance.UpdateNewIcon();
	}
	public void errorRewardGet(object data)
	{
		this.syncingReward = false;
	}
	public void ClaimReward(Server.Reward reward)
	{
		this.StartWaitingServer(15f);
		Request.claimReward(reward);
	}
	public void onRewardClaim(object data)
	{
		this.UpdateBalance();
		this.EndWaitingServer();
	}
	public void errorRewardClaim(object data)
	{
		this.PrintErrorMessage("rewardClaim", data.ToString());
		this.EndWaitingServer();
	}
	public void GetNotice()
	{
		if (this.syncingNotice)
		{
			return;
		}
		this.syncingNotice = true;
		Request.getNotices();
	}
	/// <summary>
	/// Passes the newest CreatedAt among the notices. A lifted comparison with null is false, so a
	/// null first date is never replaced and a null date never wins; a null result becomes an empty
	/// string through ToString.
	/// </summary>
	public void onNoticeGet(Server.Response.NoticeGet respNotice)
	{
		this.syncingNotice = false;
		if (respNotice == null)
		{
			return;
		}
		if (respNotice.notices == null)
		{
			return;
		}
		if (0 < respNotice.notices.Count)
		{
			DateTime? createdAt = respNotice.notices[0].CreatedAt;
			for (int i = 1; i < respNotice.notices.Count; i++)
			{
				if (createdAt < respNotice.notices[i].CreatedAt)
				{
					createdAt = respNotice.notices[i].CreatedAt;
				}
			}
			Singleton<GameManager>.instance.ReceivedMail(EnumMailType.notice, 0, createdAt.ToString());
			Singleton<UIManager>.instance.UpdateNewIcon();
		}
	}
	public void errorNoticeGet(object data)
	{
		this.syncingNotice = false;
	}
	public void onDifficultyGet(Difficulty difficulty)
	{
		this.currentDifficulty = difficulty;
	}
	public void errorDifficultyGet()
	{
		this.currentDifficulty = null;
	}
	/// <summary>
	/// A missing rank, or one outside 1 to 100, gives 100.
	/// </summary>
	public float GetDifficultyRank()
	{
		if (this.currentDifficulty == null)
		{
			return 100f;
		}
		if (this.currentDifficulty.rank <= 0)
		{
			return 100f;
		}
		if (100 < this.currentDifficulty.rank)
		{
			return 100f;
		}
		return this.currentDifficulty.rank;
	}
	/// <summary>
	/// A missing difficulty gives 1, and a factor of 0 or below gives 0.
	/// </summary>
	public float GetDifficultyFactor()
	{
		if (this.currentDifficulty == null)
		{
			return 1f;
		}
		if (this.currentDifficulty.factor <= 0f)
		{
			return 0f;
		}
		return this.currentDifficulty.factor;
	}
	/// <summary>
	/// Rank 100 gives 1.0, rank 25 gives 1.75, and rank 1 gives 1.99.
	/// </summary>
	public float GetPriceValueForDifficulty()
	{
		return 1f + (100f - this.GetDifficultyRank()) / 100f;
	}
	public float GetAverageTryOfCurrentStage()
	{
		if (this.currentDifficulty == null)
		{
            return 1f;
		}
		return this.currentDifficulty.avgTry;
	}
	public void GetStageInfo(int stage)
	{
		Request.getStageInfo(stage);
	}
	public void onStageInfo(Server.Response.StageInfo info)
	{
	}
	/// <summary>
	/// These read the server's current user directly; UpdateBalance copies them into GameManager.
	/// </summary>
	public int GetGemCount()
	{
		return Server.System.inst.currentUser.money;
	}
	public int GetReviveItemCount()
	{
		return Server.System.inst.currentUser.itemRevive;
	}
	public int GetTimeItemCount()
	{
		return Server.System.inst.currentUser.itemTime;
	}
	/// <summary>
	/// The server's gems and items, copied into GameManager for the store, the start popup and the
	/// battle, which read them there.
	/// </summary>
	private void UpdateBalance()
	{
		Singleton<GameManager>.instance.GemCount = this.GetGemCount();
		Singleton<GameManager>.instance.RevivalCount = this.GetReviveItemCount();
		Singleton<GameManager>.instance.TimerCount = this.GetTimeItemCount();
		Singleton<UIManager>.instance.UpdateDisplay();
	}
	/// <summary>
	/// Only one wait runs at a time, so a call during a wait keeps the first timeout. A 15 s
	/// request made during the 180 s link wait gets no timeout of its own.
	/// </summary>
	public void StartWaitingServer(float waitingTime = 15f)
	{
		if (!this.waitingServer)
		{
			base.StartCoroutine(this.WaitingServer(waitingTime));
		}
	}
	public void EndWaitingServer()
	{
		// Only clears the flag. WaitingServer notices on its next frame and hides the connect
		// image.
		this.waitingServer = false;
	}
	public void EndWaitingServer(string text, string subText, string btnText, Action buttonAction = null)
	{
		if (!string.IsNullOrEmpty(text))
		{
			this.ShowMessagePopup(text, subText, btnText, buttonAction);
		}
		this.waitingServer = false;
	}
	/// <summary>
	/// subText must not be null, since Equals is called on it. The value MoneyNotEnough replaces
	/// the message with a prompt whose button runs the confirm action and opens the store on its
	/// third tab. Every confirm closes the top popup before running buttonAction.
	/// </summary>
	public void ShowMessagePopup(string text, string subText, string btnText, Action buttonAction = null)
	{
		string str = text;
		Action confirmAction = null;
		if (!string.IsNullOrEmpty(subText))
		{
			str = str + "\n" + subText;
		}
		if (buttonAction == null)
		{
			confirmAction = delegate
			{
				Singleton<PopupManager>.instance.CloseLastPopup();
			};
		}
		else
		{
			confirmAction = delegate
			{
				Singleton<PopupManager>.instance.CloseLastPopup();
				buttonAction();
			};
		}
		if (subText.Equals("MoneyNotEnough"))
		{
			Action toStoreAction = delegate
			{
				confirmAction();
				GameObject gameObject = Singleton<PopupManager>.instance.FindPopup("PopupStore");
				gameObject.GetComponentInChildren<PopupStore>().TouchTabButton03();
			};
			Singleton<PopupManager>.instance.OpenSmallUntitle3(Singleton<DataManager>.instance.GetVaule("shop_cantbuy_msg"), Singleton<DataManager>.instance.GetVaule("shop_cantbuy_btn"), toStoreAction);
		}
		else if (string.IsNullOrEmpty(btnText))
		{
			Singleton<PopupManager>.instance.OpenMessage(str, confirmAction);
		}
		else
		{
			Singleton<PopupManager>.instance.OpenMessage(str, btnText, confirmAction);
		}
	}
	/// <summary>
	/// waitingFailed is reset for each new wait. On timeout, EndWaitingServer shows the offline
	/// message and clears waitingServer, which ends the loop on the next frame.
	/// </summary>
	private IEnumerator WaitingServer(float waitingTime)
	{
		this.waitingServer = true;
		this.waitingFailed = false;
		this.waitingStart = Time.time;
		Singleton<UIManager>.instance.ShowConnentImage();
		while (this.waitingServer)
		{
			if (this.waitingStart + waitingTime < Time.time)
			{
				this.waitingFailed = true;
				this.EndWaitingServer(Singleton<DataManager>.instance.GetVaule("alert_offline"), string.Empty, null, null);
			}
			yield return null;
		}
		Singleton<UIManager>.instance.HideConnectImage();
		yield return null;
	}
	private void StartReserveAction(float delay, Action action)
	{
		base.StartCoroutine(this.ReserveAction(delay, action));
	}
	/// <summary>
	/// Runs the action after the delay. A null action is skipped.
	/// </summary>
	private IEnumerator ReserveAction(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		if (action != null)
		{
			action();
		}
	}
	public void SendEmail(string title, string message)
	{
		string mailAddress = "support@mail.example";
		string subject = this.EscapeURL(title);
		StringBuilder sb = new StringBuilder();
		string versionText = DeviceManager.SP.GetVersionText();
		// Keeps the three characters before the last one: "1.2.345" gives "34". The version text
		// must be at least 4 characters long.
		versionText = versionText.Substring(versionText.Length - 4, 3);
		sb.AppendLine(string.Format("v{0} ({1})", DeviceManager.SP.GetBundleVersion(), versionText));
		sb.AppendLine(string.Format("[{0} - User_Id:{1}]", Singleton<DataManager>.instance.GetVaule("mail_msg_01"), this.userId));
		sb.AppendLine(message);
		string body = sb.ToString();
		body = this.EscapeURL(body);
		Application.OpenURL(string.Concat(new string[]
		{
			"mailto:",
			mailAddress,
			"?subject=",
			subject,
			"&body=",
			body
		}));
	}
	public string EscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}
	public void PrintErrorMessage(string func, string res)
	{
		Debug.logger.Log("ServerManager => " + func + " : " + res);
	}

	/// <summary>
	/// Once started, the loop runs for as long as this component does. It starts at most one
	/// download per frame while fewer than 10 are in flight.
	/// </summary>
	private IEnumerator CheckFetchTexture()
	{
		while (true)
		{
			if (0 < this.fetchSetQueue.Count && this.fetchTextureCount < 10)
			{
				this.fetchTextureCount++;
				this.FetchTexture(this.fetchSetQueue.Dequeue());
			}
			yield return null;
		}
	}

	/// <summary>
	/// An empty URL is dropped before anything is queued.
	/// </summary>
	public void StartFetchTexture(RawImage image, string url, bool redirect)
	{
		if (string.IsNullOrEmpty(url))
		{
			return;
		}
		if (this.fetchSetQueue == null)
		{
			this.fetchSetQueue = new Queue<FetchTextureSet>();
			StartCoroutine(CheckFetchTexture());
		}
		this.fetchSetQueue.Enqueue(new FetchTextureSet(image, url, redirect));
	}

	public void FetchTexture(FetchTextureSet fts)
	{
		// Unity's Equals reports a destroyed image as equal to null, and then the slot taken by
		// the pump is released without downloading.
		if (fts.mImage.Equals(null))
		{
			--fetchTextureCount;
			return;
		}

		if (false == fts.mRedirect)
		{
			base.StartCoroutine(this.FetchTexture(fts.mImage, fts.mURL));
		}
		else
		{
			// The query asks for a JSON answer instead of the image, and FetchTextureRedirect
			// reads data.url from it.
			base.StartCoroutine(this.FetchTextureRedirect(fts.mImage, fts.mURL + "?type=small&redirect=false"));
		}
	}

	/// <summary>
	/// Every exit path decrements fetchTextureCount exactly once, and any new exit path must do the
	/// same or the pump loses a slot for good. A loaded image has its material's grayscale amount
	/// set to 0.
	/// </summary>
	private IEnumerator FetchTexture(RawImage image, string url)
	{

		var www = new WWW(url);
		yield return www;
		if (image.Equals(null))
		{
			--fetchTextureCount;
			yield break;
		}
		
		image.texture = www.texture;
		

		if (www.isDone && image.material != null)
		{
			image.material.SetFloat("_GrayscaleAmount", 0);
		}
		--fetchTextureCount;
	}

	/// <summary>
	/// Two requests share one slot: the JSON lookup and then the image. Each of the four exits
	/// releases the slot once.
	/// </summary>
	private IEnumerator FetchTextureRedirect(RawImage image, string url)
	{
		var www = new WWW(url);
		yield return www;
		if (image.Equals(null))
		{
			--fetchTextureCount;
			yield break;
		}
		// A failed request, or an answer without data.url, frees its slot as the other ends do.
		Dictionary<string, object> dict = string.IsNullOrEmpty(www.error) ? JsonReader.Deserialize<Dictionary<string, object>>(www.text) : null;
		Dictionary<string, object> dataDict = (dict != null && dict.ContainsKey("data")) ? dict["data"] as Dictionary<string, object> : null;
		if (dataDict == null || !dataDict.ContainsKey("url"))
		{
			--fetchTextureCount;
			yield break;
		}
		string directUrl = (string)dataDict["url"];

		www = new WWW(directUrl);
		yield return www;

		if (image.Equals(null))
		{
			--fetchTextureCount;
			yield break;
		}
        image.texture = www.texture;

		if (true == www.isDone && null != image.material)
		{
			image.material.SetFloat("_GrayscaleAmount", 0);
		}
		--fetchTextureCount;
	}

	/// <summary>
	/// Collects scores whose scoreMax is above zero. Each call cancels and re-arms the timer, so
	/// SetScoreViewiOS runs once, 0.5 s after the last score arrives.
	/// </summary>
	public void SetScoreDataiOS(Score scoreData, int friendCount)
	{
		if (scoreList == null)
			scoreList = new List<Score> ();

		if (scoreData != null) {
			Debug.logger.Log ("SetScoreData : " + scoreData.scoreMax);
			if (scoreData.scoreMax > 0)
				scoreList.Add (scoreData);
		} else {
			Debug.logger.Log ("SetScoreData : " + scoreData);
		}

		float timer = 0.5f;
		CancelInvoke ("SetScoreViewiOS");
		Invoke ("SetScoreViewiOS", timer);
	}

	/// <summary>
	/// Sorts the best scores first, keeps at most 6, and broadcasts them as an onStageInfo event,
	/// so onStageInfo receivers show this list.
	/// </summary>
	public void SetScoreViewiOS()
	{
		Debug.logger.Log ("SetScoreView : " + scoreList.Count);

		scoreList.Sort((Score x, Score y) => y.scoreMax.CompareTo(x.scoreMax));

		int RankingMaxCount = 6;
		if (scoreList.Count > RankingMaxCount)
			scoreList.RemoveRange(RankingMaxCount, scoreList.Count - RankingMaxCount);

		Server.Response.StageInfo _ginfo = new Server.Response.StageInfo ();
		_ginfo.scores = scoreList;
		Server.System.inst.broadcast (Server.Event.onStageInfo, new object[]{_ginfo});
	}

	/// <summary>
	/// Empties the collected scores so that the next round starts from zero.
	/// </summary>
	public void ClearScoreiOS()
	{
		if (scoreList != null)
			scoreList.Clear ();
	}
}
