/*
 * Loads achievement definitions from a text resource, tracks which ones the save data already
 * marks as unlocked, and reports progress to platform services. Init builds the id-to-data
 * dictionary and attaches per-achievement listeners only to ones not yet unlocked. It then replays
 * saved unlocks and subscribes to the dispatcher's task-complete event. That handler moves a
 * finished id from the available list to the completed list, claims it and reports it. Init must
 * run before the other methods, which rely on the dictionary, lists and save manager it sets up;
 * Destroy tears this down and clears the singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SocialPlatforms;

//-----------------------------------------------------------------------------
// AchievementManager
//-----------------------------------------------------------------------------
public class AchievementManager : ScriptableObject
{
		/// <summary>
		/// Created lazily by the instance getter and kept across scene loads; Destroy sets it back
		/// to null, so the next access creates a fresh object that needs Init again.
		/// </summary>
		public static AchievementManager _instance;
		/// <summary>
		/// Filled from the save manager in Init and grown by the completion handler;
		/// ResetAllAchievements empties it.
		/// </summary>
		private List<int> _completedAchievementsList;				// 保存已经Achievement过的
		/// <summary>
		/// Ids with live event listeners: those loaded in Init that were not already unlocked.
		/// ResetAllAchievements refills it with every loaded id.
		/// </summary>
		private List<int> _availableAchievements;							// 有可能Achievement的
		private Dictionary<int, AchievementData> _achievementList;			// 所有的Achievement
		private SaveLoadManager _slManager;
		private MissionEventDispatcher _eventDispatcher;
	
		public static AchievementManager instance {
								get {
									if (_instance == null) {
										_instance = ScriptableObject.CreateInstance<AchievementManager> ();
										DontDestroyOnLoad (_instance);
									}
					
									return _instance;
								}
		}
	
		/// <summary>
		/// Requires a prior Init, because the first call walks the dictionary. Progress is reset
		/// and the dispatcher unsubscribed before the data objects are destroyed and the
		/// collections dropped.
		/// </summary>
		public void Destroy ()
		{
				ResetAchievementProgress();  // 重置为开始未达成的状态
				_eventDispatcher.TaskComplete -= new MissionEventDispatcher.TaskCompleteEventHandler(Handle_eventDispatcherCompleteAchievement);
				_slManager = null;
				AchievementData[] datas = new AchievementData[_achievementList.Values.Count];
				System.Int32 index = 0;
				foreach (AchievementData data in _achievementList.Values) {
						datas[index] = data;
						index++;
				}
				for (int i = 0; i < datas.Length; ++i) {
						if (datas[i] != null)
								datas[i].Destroy ();
				}
				datas = null;
				if (_achievementList != null)
						_achievementList.Clear ();
				_achievementList = null;
				if (_completedAchievementsList != null)
						_completedAchievementsList.Clear ();
				_completedAchievementsList = null;
				if (_availableAchievements != null)
						_availableAchievements.Clear ();
				_availableAchievements = null;
				_instance = null;
		}
		
		public void Init ()
		{
				if (_eventDispatcher == null)
						_eventDispatcher = MissionEventDispatcher.instance;
				if (_slManager == null)
						_slManager = SaveLoadManager.instance;
				if (_achievementList == null)
						_achievementList = new Dictionary<int, AchievementData> ();
				if (_availableAchievements == null)
						_availableAchievements = new List<int> ();
			
				// 停止所有的Achievement
				EnableAchievements (false);
			
				// The EnableAchievements(false) call above must come before these clears, since it
				// walks the previous available ids. On the first Init that list is empty, so it
				// does nothing.
				_achievementList.Clear ();
				_availableAchievements.Clear ();
				if (_completedAchievementsList != null)
						_completedAchievementsList.Clear ();
				_completedAchievementsList = _slManager.GetUnlockedAchievements ();
				TextAsset achieveText = (TextAsset)Resources.Load ("GameData/achievementdata");
				string tet = achieveText.text;
				Resources.UnloadAsset (achieveText);
				// Splitting on both CR and LF with empty entries removed lets CRLF and blank lines
				// yield no rows. The loop starts at 1, skipping the first non-empty line.
				string[] gameDatas = tet.Split (new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 1; i < gameDatas.Length; ++i) {
						AchievementData tmpAchievementData = new AchievementData (gameDatas [i]);
						if (tmpAchievementData.id <= 0)
								continue;
						// Dictionary.Add throws on a repeated id, which would stop Init partway
						// through.
						_achievementList.Add (tmpAchievementData.id, tmpAchievementData);
						// 如果这个成就已经成就过了，就不用做监听了
						if (_completedAchievementsList.Contains (tmpAchievementData.id)) {
						continue;
					} else {
						tmpAchievementData.InitEventListeners ();
						_availableAchievements.Add (tmpAchievementData.id);
					}
				}
			
				// 通过存档的数据来设置Achievement状态
				SyncCompletedAchievements ();
			
				// 监听任务的完成
				_eventDispatcher.TaskComplete -= new MissionEventDispatcher.TaskCompleteEventHandler (Handle_eventDispatcherCompleteAchievement);
				// Removing before adding keeps exactly one subscription when Init runs more than
				// once, because delegates for the same method and target compare equal.
				_eventDispatcher.TaskComplete += new MissionEventDispatcher.TaskCompleteEventHandler (Handle_eventDispatcherCompleteAchievement);					
		}
	
		/// <summary>
		/// Init passes false. Passing true re-attaches listeners for the current available ids, for
		/// example after ResetAllAchievements.
		/// </summary>
		public void EnableAchievements (bool enable)
		{
				if (enable) {
						for (int i = 0, cnt = _availableAchievements.Count; i < cnt; ++i)
								_achievementList [_availableAchievements [i]].InitEventListeners ();
				} else {
						for (int i = 0, cnt = _availableAchievements.Count; i < cnt; ++i)
								_achievementList [_availableAchievements [i]].RemoveEventListeners ();
				}
		}
	
		/// <summary>
		/// Accumulative achievements keep their progress; every other track type is reset.
		/// </summary>
		public void ResetAchievementProgress ()
		{
				foreach (AchievementData data in _achievementList.Values) {
						if (data.taskTrackType != TaskData.TASK_TRACK_TYPE.ACCUMULATIVE)
								data.ResetTaskProgress ();
				}
		}
	
		/// <summary>
		/// Relocks each saved id and marks every loaded achievement available again. Listeners are
		/// not attached here. On iPhone, Game Center achievements are also reset, and the callback
		/// result is ignored.
		/// </summary>
		public void ResetAllAchievements ()
		{
				for (int i = 0; i < _completedAchievementsList.Count; ++i) {
					_slManager.LockAchievement(_completedAchievementsList [i]);
				}
				_completedAchievementsList.Clear ();
				_availableAchievements.Clear ();
				foreach (AchievementData data in _achievementList.Values) {
					_availableAchievements.Add (data.id);
				}
						
				switch (Application.platform) {
				    case RuntimePlatform.IPhonePlayer:
					     UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ResetAllAchievements ((bool resetResult) => {
					     });
						break;
				case RuntimePlatform.Android:
						break;
				}
		}
	
		/// <summary>
		/// 同步保存的玩家成就
		/// </summary>
		public void SyncCompletedAchievements ()
		{
				// Saved ids that no longer appear in the data file are skipped; each remaining one
				// is claimed and reported.
				for (int i = 0, cnt = _completedAchievementsList.Count; i < cnt; ++i) {
						if (!_achievementList.ContainsKey (_completedAchievementsList [i]))
						continue;
					AchievementData data = _achievementList [_completedAchievementsList [i]];
					data.ClaimTask ();
					ExternalAchievementReport (data);
				}
		}
	
		public void ExternalReportDirtyAchievementProgress ()
		{
				for (int i = 0, cnt = _availableAchievements.Count; i < cnt; ++i) {
						AchievementData data = _achievementList [_availableAchievements [i]];
						// Clearing the flag after reporting means an unchanged achievement is not
						// sent again on the next call.
						if (data.isDirty) {
								ExternalAchievementReport (data);
								data.isDirty = false;
						}
				}
		}
	
		private void ExternalGetAchievementProgress (AchievementData data)
		{
				switch (Application.platform) {
				case RuntimePlatform.IPhonePlayer:
					// Runs only when the local user is authenticated and a Game Center id exists.
					if (!(Social.localUser.authenticated && !String.IsNullOrEmpty (data.gameCenterID)))
						break;
					Social.LoadAchievements (achievements => {
					    if (achievements.Length > 0) {
						    string text = "My achievements:\n";
						    foreach (IAchievement ac in achievements) {
							text += "\t" + ac.id + " " + ac.percentCompleted + " " + ac.completed + " " + ac.lastReportedDate + "\n";
						    }
					    }
					});
					break;
				}
		}

		/// <summary>
		/// On iPhone, Game Center receives any progress value. On Android, Amazon builds send
		/// partial progress, while Google Play only unlocks: progress 40 sends nothing, 100
		/// unlocks. Both platforms report to Facebook at 100 or more; other platforms report
		/// nothing.
		/// </summary>
		private void ExternalAchievementReport (AchievementData data)
		{
				switch (Application.platform) {
						case RuntimePlatform.IPhonePlayer:
							if (Social.localUser.authenticated && !String.IsNullOrEmpty (data.gameCenterID)) {
							    GameCenter.SubmitAchievement (data.gameCenterID, data.progress);
							}
							if (data.progress >= 100f) {
							    Facebook.ReportAchievement (data.facebookID);
							}
							break;
						case RuntimePlatform.Android:
							if (Amazon.IsAmazon ()) {
							if (!String.IsNullOrEmpty (data.amazonID) && GameEngine.isAGSInit && AGSClient.IsServiceReady ())
								AGSAchievementsClient.UpdateAchievementProgress (data.amazonID, data.progress, 0);
							} else {
							    if (GooglePlay.IsSignedIn () && data.progress >= 100f && !String.IsNullOrEmpty(data.googlePlayID))
									GooglePlay.UnlockAchievement (data.googlePlayID);
							}
							if (data.progress >= 100f) {
							   Facebook.ReportAchievement (data.facebookID);
							}
							break;
				}
		}
	
		private void Handle_eventDispatcherCompleteAchievement (TaskData task)
		{
				// Ignores tasks that are not achievements and those with id 0.
				if (!(task is AchievementData) || task.id == 0)
						return;
				AchievementData achieve = (AchievementData)task;
				// 添加记录
				if (!_completedAchievementsList.Contains (achieve.id))
						_completedAchievementsList.Add (achieve.id);
				// The Contains check above keeps the list free of repeats if the event fires twice
				// for one id; Remove does nothing when the id is already gone.
				_availableAchievements.Remove(achieve.id);
				// 完成记录
				achieve.ClaimTask();
				// 跟服务器同步
				ExternalAchievementReport(achieve);
		}	
};
