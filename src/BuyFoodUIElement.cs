using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One food of the BuyFoodPoppup, which fills its fields; its buy button calls Buy.
/// </summary>
public class BuyFoodUIElement : MonoBehaviour
{
    public BuyFoodPoppup buyFoodPoppup;
    public int id;
    public int cost;

    public Image foodImage;
    public Text foodNameText;
    public Text costText;
    public Text countText;
    public Button buyButton;

    public void Buy()
    {
        buyFoodPoppup.BuyElement(id);
    }
}
