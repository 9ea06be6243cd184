/*
 * Collects ShotData records, turns the list into a MiniJSON array of objects and back, and uploads
 * it with game length and score from a coroutine that empties the list when done. ClearData,
 * AddShotData and both JSON methods create the list on demand; before that, or after Destroy,
 * shotList returns null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShotTracker : MonoBehaviour {

	private List<ShotData> _shotList;
	public List<ShotData> shotList {
		get { return _shotList; }
	}
	
	public void ClearData() {
		if(_shotList == null) {
			_shotList = new List<ShotData>();
		}
		_shotList.Clear();
	}
	
	public void Destroy() {
		if(_shotList != null) {
			_shotList.Clear();
		}
		_shotList = null;
	}
	
	public void AddShotData(ShotData shotData) {
		if(_shotList == null) {
			_shotList = new List<ShotData>();
		}
		
		_shotList.Add(shotData);
	}
	
	public string GetShotListJSONStringFromData() {
		if(_shotList == null) {
			_shotList = new List<ShotData>();
		}
		
		Hashtable[] tmpListOfObjects = new Hashtable[_shotList.Count];
		for(int i = 0, loop = _shotList.Count; i < loop; ++i) {
			ShotData tmpShotData = _shotList[i];
			
			Hashtable tmpData = new Hashtable();
			// Vectors are stored as their ToString text and read back through ToVector3, so both
			// ends must agree on that text format.
			tmpData.Add("shotPos", 	tmpShotData.shotPos.ToString());
			tmpData.Add("shotForce", 	tmpShotData.shotForce.ToString());
			tmpData.Add("shotTime", 	tmpShotData.shotTime);
			tmpData.Add("sinkTime", 	tmpShotData.sinkTime);
			tmpData.Add("isClutch", 	tmpShotData.isClutch);
			
			tmpListOfObjects[i] = tmpData;
		}
		
		return MiniJSON.jsonEncode(tmpListOfObjects);
	}
	
	/// <summary>
	/// Replaces rather than appends, and expects a top-level array whose objects carry all five
	/// keys, as GetShotListJSONStringFromData writes them.
	/// </summary>
	public void SetShotListDataFromJSONString(string jsonString) {
		if(_shotList == null) {
			_shotList = new List<ShotData>();
		}
		_shotList.Clear();
		
		ArrayList tmpList = (ArrayList)MiniJSON.jsonDecode(jsonString);
		for(int i = 0, loop = tmpList.Count; i < loop; ++i) {
			Hashtable dictVal = (Hashtable)tmpList[i];
			
			ShotData tmpShotData = new ShotData();
			tmpShotData.shotPos = (dictVal["shotPos"] as string).ToVector3();
			tmpShotData.shotForce = (dictVal["shotForce"] as string).ToVector3();
			tmpShotData.shotTime = System.Convert.ToSingle(dictVal["shotTime"]);
			tmpShotData.sinkTime = System.Convert.ToSingle(dictVal["sinkTime"]);
			tmpShotData.isClutch = System.Convert.ToBoolean(dictVal["isClutch"]);
			
			_shotList.Add(tmpShotData);
		}
	}
	
	public void UploadPlayerShotData(float gameTime, int score) {
		StartCoroutine(UploadPlayerShotDataHelper(gameTime, score));
	}
	
	private IEnumerator UploadPlayerShotDataHelper(float gameTime, int score) {
		// A zero game time ends the coroutine before any request is made and leaves the recorded
		// shots in place.
		if(gameTime == 0) { yield break; }
		
		byte[] jsonBytes = Utilities.GetBytesFromString(GetShotListJSONStringFromData());
		
		WWWForm form = new WWWForm();
		// Sent as whole seconds, truncated: 93.7 becomes 93.
		form.AddField("gameLength", (int)gameTime);
		form.AddField("points", score);
		form.AddBinaryData("shotData", jsonBytes);
		
		WWW www = new WWW("http://www.games.example/allstarbasketball/scripts/RegisterPlayerShotData.php", form);
		yield return www;
		
		// The response is not inspected, so the list is cleared after a failed request too.
		ClearData();
	}
}
