using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Links to the parts of a shop cell (UIShopButton) that ShopScript fills in.
/// </summary>
public class shopButtonScript : MonoBehaviour {
	public Text m_title;
	public Text m_note;
	public GameObject m_buyedImage;
	public GameObject m_priceTextAndImage;
	public Text m_textInPriceTextAndImage;
	public Image m_iconInPriceTextAndImage;
	public GameObject m_priceImage;
	public GameObject m_priceText;
	public Text m_textInPriceText;
}
