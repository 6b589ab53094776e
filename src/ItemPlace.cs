using UnityEngine;

/// <summary>
/// Where a skin wears a shop item of its type.
/// </summary>
public class ItemPlace : MonoBehaviour
{
    public ShopItemType type;
    public GameObject spawnedItemGO;
}
