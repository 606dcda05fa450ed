/*
 * Reuses components by moving them between an inactive pool under the manager and the scene. Spawn
 * hands out the first switched-off child carrying the requested component. When no such child is
 * free, it makes a new GameObject with that component. DeSpawn switches an item off and puts it
 * back under the manager. The typed Spawn methods only fix the type and, for some, the position.
 */
using UnityEngine;

/// <summary>
/// Hands out the pooled list items (room rows, leaderboard rows, ...): a spawn takes an item of that
/// kind back from the pool (the switched-off items under the manager) or makes a new one, switched on
/// at the position given; the caller then puts it under its list.
/// </summary>
public class SpawnManager : MonoBehaviour
{
	private static SpawnManager s_Instance = null;

	// the scene's spawn manager; a scene without one gets one
	public static SpawnManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(SpawnManager)) as SpawnManager;
				if (s_Instance == null)
					s_Instance = new GameObject("SpawnManager").AddComponent<SpawnManager>();
			}
			return s_Instance;
		}
	}

	public static SpawnManager Instance
	{
		get { return instance; }
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public RoomSelectionButton SpawnRoomSelectionButton(Vector3 pos)
	{
		return Spawn<RoomSelectionButton>(pos);
	}

	public LeaderboardItem SpawnLeaderboardItem()
	{
		return Spawn<LeaderboardItem>(Vector3.zero);
	}

	public LeaderboardItem SpawnLeaderboardItemSmall()
	{
		return Spawn<LeaderboardItem>(Vector3.zero);
	}

	public ShopItem SpawnShopItem(Vector3 pos)
	{
		return Spawn<ShopItem>(pos);
	}

	public ShopItem SpawnShopItemLarge(Vector3 pos)
	{
		return Spawn<ShopItem>(pos);
	}

	public FriendRoomSelectionButton SpawnFriendRoomSelectionButton()
	{
		return Spawn<FriendRoomSelectionButton>(Vector3.zero);
	}

	public TournamentItem SpawnTournamentItem()
	{
		return Spawn<TournamentItem>(Vector3.zero);
	}

	public GameItem SpawnGameItem(Vector3 pos)
	{
		return Spawn<GameItem>(pos);
	}

	public LeaderboardMainItem SpawnLeaderboardMainItem()
	{
		return Spawn<LeaderboardMainItem>(Vector3.zero);
	}

	public Chip SpawnChip(Vector3 pos)
	{
		return Spawn<Chip>(pos);
	}

	public DamageText SpawnDamageText(Vector3 pos)
	{
		return Spawn<DamageText>(pos);
	}

	public IngameGiftItem SpawnIngameGiftItem(Vector3 pos)
	{
		return Spawn<IngameGiftItem>(pos);
	}

	public btnEmoji SpawnBtnEmoji()
	{
		return Spawn<btnEmoji>(Vector3.zero);
	}

	public btnGift SpawnBtnGift()
	{
		return Spawn<btnGift>(Vector3.zero);
	}

	public DailyLoginItem SpawnDailyLoginItem()
	{
		return Spawn<DailyLoginItem>(Vector3.zero);
	}

	public CommentItem SpawnCommentItem(Vector3 pos)
	{
		return Spawn<CommentItem>(pos);
	}

	public NewsCategoryItem SpawnNewsCategoryItem(Vector3 pos)
	{
		return Spawn<NewsCategoryItem>(pos);
	}

	public GiftItem SpawnGiftItem()
	{
		return Spawn<GiftItem>(Vector3.zero);
	}

	public ClaimedGiftItem SpawnClaimedGiftItem()
	{
		return Spawn<ClaimedGiftItem>(Vector3.zero);
	}

	public DalroMex.UI.ClanLogoButton SpawnClanLogoButton()
	{
		return Spawn<DalroMex.UI.ClanLogoButton>(Vector3.zero);
	}

	public T Spawn<T>(Vector3 pos) where T : Component
	{
		T item = null;
		// Only direct children are searched, and a child of another type is skipped because
		// GetComponent<T> finds nothing on it.
		foreach (Transform child in transform)
		{
			T pooled = child.GetComponent<T>();
			if (pooled != null && !child.gameObject.activeSelf)
			{
				item = pooled;
				break;
			}
		}
		if (item == null)
		{
			// A fresh GameObject carries only T and whatever T requires, with none of a prepared
			// object's children or settings.
			item = new GameObject(typeof(T).Name).AddComponent<T>();
		}
		// The item is detached and placed in world space, then switched on last, so it is already
		// out of the pool when its OnEnable runs.
		item.transform.SetParent(null);
		item.transform.position = pos;
		item.gameObject.SetActive(true);
		return item;
	}

	public void DeSpawn(Component item)
	{
		// An inactive child of the manager is exactly what Spawn looks for; the item's fields are
		// left as they were, so the next user must set them.
		item.gameObject.SetActive(false);
		item.transform.SetParent(transform);
	}
}
