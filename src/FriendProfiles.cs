/*
 * Shows up to three friend icons for one stage slot. Initialize must run before AddProfile or
 * OpenCloseProfiles, because it fetches the Animator and resets the count. Each added icon starts
 * on the offline thumbnail with its own material copy. A coroutine keeps requesting the real
 * picture until the texture changes, and OnDestroy clears the fetching flag and frees the copies.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// クリアしている友達のアイコンを制御
public class FriendProfiles : MonoBehaviour
{
	[SerializeField]
	private RawImage[] friendProfileArray = new RawImage[3];
	[SerializeField]
	private Texture offlineThumbnail_;

	private Animator animator;
	private int count;
	private bool opened;
	private bool fetching;

	//-------------------------------------------------
	// 初期化
	//-------------------------------------------------
	public void Initialize()
	{
		animator = GetComponent<Animator>();
		count = 0;
		opened = false;
		fetching = true;
	}

	//-------------------------------------------------
	// プロフィール追加
	//-------------------------------------------------
	public void AddProfile(string picture)
	{
		// プロフィールが3つ以上、表示している場合は処理しない
		if (3 <= count)
		{
			return;
		}

		// 親オブジェクトを表示
		friendProfileArray[count].transform.parent.gameObject.SetActive(true);
		// プロフィール画像をオフライン画像に
		friendProfileArray[count].texture = offlineThumbnail_;

		// プロフィールにシェーダーが使われているのでコピーして使用
		friendProfileArray[count].material = new Material(friendProfileArray[count].material);


		// オフラインの場合は、白黒指定
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			// プロフィールをいったんモノクロに
			friendProfileArray[count].material.SetFloat("_GrayscaleAmount", 1f);
		}

		// 通信で取得
		StartCoroutine(CheckFetch(count, picture));

		// プロフィールの数を増加
		count++;
	}

	//-------------------------------------------------
	// 通信も中断されたので停止
	//-------------------------------------------------
	void OnDestroy()
	{
		// Clearing this flag lets any CheckFetch loop still running stop at its next check.
		fetching = false;
		// The material copies made in AddProfile go with the profiles.
		for (int i = 0; i < count; i++)
		{
			Destroy(friendProfileArray[i].material);
		}
	}

	//-------------------------------------------------
	// プロフィールがロードできているか
	//-------------------------------------------------
	private IEnumerator CheckFetch(int index, string picture)
	{
		// Waits in one-second steps while offline; if fetching is cleared, the loop ends and the
		// coroutine exits without requesting anything.
		while(fetching && Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return new WaitForSeconds(1f);
		}
		// A texture other than the offline thumbnail means the real picture has already arrived.
		if (fetching == true && friendProfileArray[index].texture == offlineThumbnail_)
		{
			yield return new WaitForSeconds(1f);
			if (friendProfileArray[index].texture == offlineThumbnail_)
			{
				// After each request it waits 1 s and restarts the check if the texture is
				// unchanged, so a slow or failed fetch is retried about every 2 s until the
				// picture arrives or fetching is cleared.
				ServerManager.instance.StartFetchTexture(friendProfileArray[index], picture, true);
				yield return new WaitForSeconds(1f);
				if (friendProfileArray[index].texture == offlineThumbnail_)
				{
					StartCoroutine(CheckFetch(index, picture));
				}
			}
		}
	}

	//-------------------------------------------------
	// ボタンを押して開く or 閉じる
	//-------------------------------------------------
	public void OpenCloseProfiles()
	{
		// Each call flips the opened flag and passes it to the Animator.
		opened = !opened;
		animator.SetBool("opened", opened);
	}
}
