/*
 * Shared base state for every item kind: its type, which class may use it, its identifying
 * keyword, its UI sprite and its owner. itemType has no setter, so only subclass constructors such
 * as Posion and Skill fix it.
 */
using UnityEngine;

public class Item {

	public enum ItemType
	{
		Skill,
		Weapon,
		Armor,
		Posion
	}
	
	public enum UsableClass
	{
		Warrior,
		Wizard,
		Druid,
		Archer,
		Thief,
		Monster,
		All
	}

	protected ItemType		itemType;
	protected UsableClass	usableClass;
	public string			keyword = string.Empty;			// 아이템 식별 키워드
	protected Sprite		profileSprite;								// UI 상에서 보일 프로필 이미지
	protected GameCharacter	owner;

	
	public ItemType cItemType
	{
		get{ return itemType; }
	}
	
	public UsableClass cUsableClass
	{
		get{ return usableClass; }
		set{ usableClass = value; }
	}
	
	public Sprite cProfileSprite
	{
		get{ return profileSprite; }
	}

	public GameCharacter cOwner
	{
		get{ return owner; }
		set{ owner = value; }
	}

	/// <summary>
	/// Empty virtual hook. The base class does nothing on an owner change; cOwner's setter alone
	/// only swaps the reference.
	/// </summary>
	public virtual void ChangeOwner(GameCharacter newOwner)
	{
		
	}

}
