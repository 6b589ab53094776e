/*
 * A food shop popup in which element i shows and buys PlayerData.instance.food[i], so there must
 * be no more elements than food entries. Names, images and costs are filled once in Awake. Owned
 * counts and button availability are refreshed on every enable and after every purchase.
 */
using UnityEngine;
using UnityEngine.UI;
public class BuyFoodPoppup : PoppupMenu
{
    public BuyFoodUIElement[] elements;

    void Awake()
    {
        base.Awake();
        SetData();
    }

    private void SetData()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].buyFoodPoppup = this;
            elements[i].id = i;
            elements[i].foodImage.sprite = PlayerData.instance.food[i].sprite;
            elements[i].costText.text = PlayerData.instance.food[i].cost.ToString();
            elements[i].cost = PlayerData.instance.food[i].cost;
            elements[i].foodNameText.text = PlayerData.instance.food[i].name;
        }
    }

    private void OnEnable()
    {
        UpdateData();
    }

    public void UpdateData()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].countText.text = PlayerData.instance.food[i].curCount.ToString();
            // A button is enabled only when money is at least the cost, so cost 10 with 10 money
            // is still buyable.
            elements[i].buyButton.interactable = elements[i].cost <= PlayerData.instance.GetMoney();
        }
    }

    public void BuyElement(int id)
    {
        PlayerData.instance.food[id].curCount++;
        // Money is deducted by adding the negated cost. BuyElement does not compare the balance
        // itself; the cost comparison happens in UpdateData's button state.
        PlayerData.instance.AddMoney(-PlayerData.instance.food[id].cost);
        PlayerData.instance.AddRewardForBuyFood();
        UpdateData();
    }
}
