using UnityEngine;

/**
 * 아이템 기본 정보 클래스
 */
public class ItemInfo {

	public Item.ItemType			itemType;
	public string					keyword;						// 아이템 식별 키워드
	public Item.UsableClass			usableClass;
	public Sprite					profileSprite;								// UI 상에서 보일 프로필 이미지

	
	/// <summary>
	/// Blank, as authored data starts before its values are read in.
	/// </summary>
	protected ItemInfo(){
	}

	/// <summary>
	/// Copies fields one by one; the sprite is a shared reference, not a copy.
	/// </summary>
	public ItemInfo(ItemInfo origin){
		usableClass			= origin.usableClass;
		itemType			= origin.itemType;
		keyword				= origin.keyword;
		profileSprite		= origin.profileSprite;
	}
	
}
