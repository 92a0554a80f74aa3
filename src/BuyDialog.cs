/*
 * A dialog that SetDesc makes visible and fills with description text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BuyDialog : MonoBehaviour
{
    public Text desc;

    public void SetDesc(string text, Action<bool> onFinishBuy)
    {
        gameObject.SetActive(true);
        desc.text = text;
    }
}
