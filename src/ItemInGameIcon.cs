using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// An in-run item slot: 0 Invincible, 1 Magnet, 2 Fly. Its button spends one from stock and starts
/// the effect for the current property's time.
/// </summary>
public class ItemInGameIcon : MonoBehaviour
{
    public Button btn;
    public Image icon;
    // Greys the slot during the GCD.
    public Image mask;
    public Text countTxt;

    int index;

    public void InitMe(Transform root, int index, int count)
    {
        this.index = index;
        // Named after its item ("Invincible", "Magnet", "Fly") so the slots can be told apart.
        gameObject.name = ((GameItem)(index + 1)).ToString();
        transform.SetParent(root, false);
        transform.localPosition = new Vector3(0, -150 * index, 0);
        icon.sprite = ResourceMgr.Me.itemIcons[index + 1];
        mask.fillAmount = 0;
        Show(count);
    }

    void Show(int count)
    {
        countTxt.text = count.ToString();
        btn.interactable = count > 0;
    }

    public void OnClick()
    {
        int[] ct = CatInfoMgr.Me.ItemCtList;
        if (ct[index] <= 0)
            return;
        ct[index]--;
        // Times are hundredths of a second. GameMgr runs the effect: CatControl stops its own
        // coroutines on a reset.
        PropertyInfo p = CatInfoMgr.Me.currProperty;
        switch (index)
        {
            case 0:
                MissionMgr.Me.itemUseCt[MissionMgr.ItemInvincible]++;
                GameMgr.Me.StartCoroutine(CatInfoMgr.Me.Invincible(p.invincibilityTime * 0.01f));
                break;
            case 1:
                GameMgr.Me.StartCoroutine(CatInfoMgr.Me.MagnetOn(p.attractTime * 0.01f));
                break;
            default:
                CatControl.Instance.Rocket.SetActive(true);
                GameMgr.Me.StartCoroutine(CatInfoMgr.Me.Fly(p.flyTime * 0.01f));
                break;
        }
        PageInGame.Me.UseItem(index);
    }

    public void GCD()
    {
        StopAllCoroutines();
        StartCoroutine(Cooling());
    }

    IEnumerator Cooling()
    {
        Show(CatInfoMgr.Me.ItemCtList[index]);
        btn.interactable = false;
        for (float t = 1f; t > 0; t -= Time.deltaTime)
        {
            mask.fillAmount = t;
            yield return null;
        }
        mask.fillAmount = 0;
        Show(CatInfoMgr.Me.ItemCtList[index]);
    }
}
