/*
 * Places friend icon groups on the stage map from the server's friend list, with one
 * FriendProfiles object per reached stage. Placement runs half a second after Start and again each
 * time a friend sync completes, but only while logged in to Facebook. Each run destroys every
 * child and clears the index map before rebuilding, so repeated runs don't duplicate groups.
 * Unlinking Facebook removes them all.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 友達のアイコンの同期
public class FriendProfilesControl : MonoBehaviour
{
	[SerializeField]
	private GameObject friendProfilesPrefab;

	private Dictionary<int, FriendProfiles> friendProfilesContainer = new Dictionary<int, FriendProfiles>();

	/// <summary>
	/// Friends already synced (at the start, before the map) are placed as the map loads.
	/// </summary>
	IEnumerator Start()
	{
		Debug.Log ("FriendProfilesControl => Start");
		yield return StartCoroutine(CheckFriends());
	}

	/// <summary>
	/// 友達リストを取得完了時に呼ばれる
	/// </summary>
	public void onFriendSyncComplete()
	{
		StartCoroutine(CheckFriends());
	}


	private IEnumerator CheckFriends()
	{
		Debug.Log ("FriendProfilesControl => CheckFriends");

		yield return new WaitForSeconds(0.5f);

		// フェイスブックに接続中
		if (ServerManager.instance.IsFacebookLoggedIn ())
		{
			// コンテンツフレンドを人物アイコン化させる
			PlaceFriendsProfiles ();
		}
		yield break;
	}

	//---------------------------------------------
	// フェイスブックと連携を解除した際に呼ばれる
	//---------------------------------------------
	public void onUnlinkFacebook()
	{
		ClearFriendsProfiles();
	}

	//---------------------------------------------
	// フレンズプロフィールを削除
	//---------------------------------------------
	public void ClearFriendsProfiles()
	{
		// フレンズプロフィールを削除
		for (int i = transform.childCount - 1; 0 <= i; i--)
		{
			DestroyObject(transform.GetChild(i).gameObject);
		}
		friendProfilesContainer.Clear();
	}

	//---------------------------------------------
	// 友人アイコンを設置
	//---------------------------------------------
	public void PlaceFriendsProfiles()
	{
		Debug.Log ("FriendProfilesControl => PlaceFriendsProfiles");

		ClearFriendsProfiles();

		var friendList = ServerManager.instance.GetDDDFriendsList();
		Debug.Log ("FriendProfilesControl => friendList : " + (friendList == null ? 0 : friendList.Count));

		if (friendList == null)
		{
			return;
		}

		for (int i = 0; i < friendList.Count; i++)
		{
			Server.Friend friend = friendList[i];

			// Stage numbers are 1-based, and anything past slot 99 is clamped: stage 120 gives
			// index 99, so those friends share the last button's group.
			int index = friend.stage - 1;
			if (99 < index)
			{
				index = 99;
			}
			Debug.Log (friend.name + " " + friend.stage);
			FriendProfiles friendProfiles = null;
			// Friends on the same stage share one group, which shows at most three icons.
			if (friendProfilesContainer.ContainsKey(index) == false)
			{
				GameObject obj = Instantiate(friendProfilesPrefab);
				obj.transform.SetParent(transform);
				// Places the group at the local position of this index's stage button, with scale
				// reset to one after reparenting.
				obj.transform.localPosition = StageButtonControl.SP.GetButtonLocalPosition(index);
				obj.transform.localScale = Vector3.one;
				friendProfiles = obj.GetComponent<FriendProfiles>();
				friendProfiles.Initialize();
				friendProfilesContainer.Add(index, friendProfiles);
			}
			else
			{
				friendProfiles = friendProfilesContainer[index];
			}
			if (friendProfiles != null)
			{
				friendProfiles.AddProfile(friend.picture);
			}
		}
	}
}
