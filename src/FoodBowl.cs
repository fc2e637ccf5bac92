/*
 * Tracks how many servings are left in a bowl. It starts full on Start and after each Refill, and
 * shows the food sprite only while at least one serving remains.
 */
using UnityEngine;

/// <summary>
/// 餌入れ。餌の残りがある間、猫が食べられます
/// </summary>
public class FoodBowl : MonoBehaviour
{
	/// <summary>一杯で食べられる回数</summary>
	public int foodMax = 3;

	public UISprite bowlSprite;
	public UISprite foodSprite;

	private int food;

	void Start()
	{
		Refill();
	}

	public bool CanEat()
	{
		return food > 0;
	}

	public void EatFood()
	{
		if (food > 0)
		{
			food--;
		}
		foodSprite.gameObject.SetActive(food > 0);
	}

	/// <summary>
	/// 餌を補充します(ボタンから)
	/// </summary>
	public void Refill()
	{
		food = foodMax;
		foodSprite.gameObject.SetActive(true);
	}
}
