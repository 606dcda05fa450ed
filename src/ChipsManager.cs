/*
 * Shows bets as chip sprites and floating money texts. CreateChips splits a bet into 10000, 5000
 * and 1000 chips with GetChipCounts and tweens each chip toward the pot. RemoveChips takes chips
 * back out of the per-value lists and gives them to a coroutine that moves or destroys them. Each
 * chip in a per-value list is also in chipsList, and a seed fixes the chip layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ChipsManager : MonoBehaviour
{
    private static ChipsManager s_Instance = null;
    public Transform parentItem;

    /// <summary>
    /// The pot area; CreateChip scatters chip targets around its anchored position.
    /// </summary>
    public RectTransform transformFinalPlace;

    /// <summary>
    /// Every chip on the table, whatever its value; with no value given, RemoveChips sums and
    /// drains this list.
    /// </summary>
    private List<Chip> chipsList = new List<Chip>();
    /// <summary>
    /// Chips by value, taken from the front when part of a bet is collected.
    /// </summary>
    private List<Chip> chipsList1000 = new List<Chip>();
    private List<Chip> chipsList5000 = new List<Chip>();
    private List<Chip> chipsList10000 = new List<Chip>();

    /// <summary>
    /// Vector3.zero means not fetched yet, so CreateChips and RemoveChips fetch it on first use.
    /// </summary>
    private Vector3 myPosition = Vector3.zero;

    /// <summary>
    /// Searches the scene on first access and caches the result; with no manager present it logs
    /// and returns null.
    /// </summary>
    public static ChipsManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(ChipsManager)) as ChipsManager;

                if (s_Instance == null)
                {
                    Debug.Log("Could not locate an ChipsManager object. \n You have to have exactly one ChipsManager in the scene.");
                }
            }
            return s_Instance;
        }
    }

    void OnApplicationQuit()
    {
        s_Instance = null;
    }

    public void AssignMyAvaterPosition()
    {
        myPosition = AvaterManager.instance.GetTextSpawnpointPosition();
    }

    public void CreateChips(Vector3 origPos, int randomSeed, int origValue)
    {
        if (myPosition == Vector3.zero)
        {
            myPosition = AvaterManager.instance.GetTextSpawnpointPosition();
        }

        // A bet from the local player's own spot starts at the chip spawn point of the player's
        // box instead.
        if (myPosition == origPos)
        {
            origPos = Box_MyAvater.instance.chipSpawnPoint.anchoredPosition3D;
        }

        // Seeding makes the scatter in every CreateChip call below repeat for the same seed.
        Random.InitState(randomSeed);
        int numChips1000 = 0;
        int numChips5000 = 0;
        int numChips10000 = 0;

        // Outside coin mode the amount is scaled by 20, e.g. 150 becomes 3000, which is three 1000
        // chips.
        if (!GlobalVariables.bIsCoins)
        {
            origValue *= 20;
        }

        // Only these game types lay out chip sprites; the others get only the money text.
        if (GlobalVariables.gameType == GameType.TexasPoker || GlobalVariables.gameType == GameType.TexasPoker_AllIns
            || GlobalVariables.gameType == GameType.BuuGyi)
        {
            // Unchecked counting uses the largest chips first: 27000 gives two 10000, one 5000 and
            // two 1000.
            GetChipCounts(origValue, out numChips1000, out numChips5000, out numChips10000, false);

            for (int i = 0; i < numChips10000; i++)
            {
                CreateChip(origPos, 10000, randomSeed);
            }

            for (int i = 0; i < numChips5000; i++)
            {
                CreateChip(origPos, 5000, randomSeed);
            }

            for (int i = 0; i < numChips1000; i++)
            {
                CreateChip(origPos, 1000, randomSeed);
            }
        }

        // Shows the scaled bet as a negative amount; the generator is restored after the text is
        // placed.
        CreateMoneyText(origPos, randomSeed, -origValue);
    }

    public void CreateMoneyText(Vector3 pos, int randomSeed, int val)
    {
        if (val == 0)
        {
            return;
        }

        // The seed places the text; the draws that follow (the next deck) go on from the state before it.
        Random.State state = Random.state;
        Random.InitState(randomSeed);
        Vector3 avaterPos = AvaterManager.instance.GetTextSpawnpointPosition();

        // Text aimed at the local avatar's text spawn point moves to the avatar's own spawn point.
        if (avaterPos == pos)
        {
            pos = AvaterManager.instance.GetMyAvaterSpawnpointPosition();
        }

        var damageText = SpawnManager.instance.SpawnDamageText(pos);
        damageText.transform.SetParent(parentItem);
        damageText.transform.localScale = new Vector3(1, 1, 1);
        damageText.transform.localPosition = Vector3.zero;
        damageText.myRectTransform.anchoredPosition3D = pos;
        // Only gains get finalCommision added; losses show unchanged.
        if (val > 0)
        {
            val += GlobalVariables.finalCommision;
        }

        damageText.Intialise(val);
        Random.state = state;
        StartCoroutine(damageText.DeSpawn(3));
    }

    /// <summary>
    /// The gift starts at zero scale at startPos; its Intialise receives giftInfo and the
    /// destination.
    /// </summary>
    public void CreateGift(Vector3 startPos, Vector3 finalPos, string giftInfo)
    {
        var giftItem = SpawnManager.instance.SpawnIngameGiftItem(startPos);
        giftItem.transform.SetParent(parentItem);
        giftItem.transform.localScale = new Vector3(0f, 0f, 0f);
        giftItem.transform.localPosition = Vector3.zero;
        giftItem.myRectTransform.anchoredPosition3D = startPos;
        giftItem.Intialise(giftInfo, finalPos);
    }

    /// <summary>
    /// Files the chip by value and tweens it to a random spot near the pot over half a second. Any
    /// other value leaves the chip uninitialised and only in chipsList.
    /// </summary>
    private void CreateChip(Vector3 origPos, int origValue, int randomSeed)
    {
        var chip = SpawnManager.instance.SpawnChip(origPos);
        chipsList.Add(chip);
        if (origValue == 1000)
        {
            chip.Initialise(ChipType.Hundred);
            chipsList1000.Add(chip);
        }
        else if (origValue == 5000)
        {
            chip.Initialise(ChipType.FiveHundreds);
            chipsList5000.Add(chip);
        }
        else if (origValue == 10000)
        {
            chip.Initialise(ChipType.OneThousand);
            chipsList10000.Add(chip);
        }
        chip.transform.SetParent(parentItem, false);
        chip.transform.localPosition = new Vector3(0, 0, 0);
        chip.transform.localScale = new Vector3(1f, 1f, 1f);
        chip.rectTransform.anchoredPosition3D = origPos;

        Vector3 targetPos = transformFinalPlace.anchoredPosition3D;

        if (GlobalVariables.gameType == GameType.TexasPoker || GlobalVariables.gameType == GameType.TexasPoker_AllIns)
        {
            // Texas layouts form two heaps 430 units left and right of the pot, jittered by
            // -70..69 in x; Random.Range(0, 2) picks the side.
            float leftX = targetPos.x - 430 + Random.Range(-70, 70);
            float rightX = targetPos.x + 430 + Random.Range(-70, 70);
            if (Random.Range(0, 2) == 0)
            {
                targetPos.x = leftX;
            }
            else
            {
                targetPos.x = rightX;
            }

            targetPos.y += Random.Range(-60, 60);
        }
        else
        {
            targetPos.x += Random.Range(-200, 200);
            targetPos.y += Random.Range(-60, 60);
        }

        chip.rectTransform.DOAnchorPos3D(targetPos, 0.5f).SetEase(Ease.OutQuart);
    }

    /// <summary>
    /// With chipValue -1, every chip is taken and their summed chipValue is shown. Otherwise only
    /// chips covering chipValue are taken. bFinished destroys the chips instead of moving them.
    /// </summary>
    public void RemoveChips(Vector3 newPos, int chipValue = -1, bool bFinished = false)
    {
        if (myPosition == Vector3.zero)
        {
            myPosition = AvaterManager.instance.GetTextSpawnpointPosition();
        }

        if (myPosition == newPos)
        {
            newPos = Box_MyAvater.instance.chipSpawnPoint.anchoredPosition3D;
        }

        if (chipValue != -1)
        {
            CreateMoneyText(newPos, Random.Range(10, 100), chipValue);
        }
        else if (chipsList.Count > 0)
        {
            int totalVal = 0;
            foreach (Chip c in chipsList)
            {
                totalVal += c.chipValue;
            }
            CreateMoneyText(newPos, Random.Range(10, 100), totalVal);
        }

        List<Chip> chipsRemoveList = new List<Chip>();

        if (chipValue == -1)
        {
            foreach (Chip c in chipsList)
            {
                chipsRemoveList.Add(c);
            }
            chipsList1000.Clear();
            chipsList5000.Clear();
            chipsList10000.Clear();
        }
        else
        {
            int numChips10000 = 0;
            int numChips5000 = 0;
            int numChips1000 = 0;

            // Same ×20 scaling as CreateChips, but applied after the money text, so the text shows
            // the unscaled amount.
            if (!GlobalVariables.bIsCoins)
            {
                chipValue *= 20;
            }

            // Checked counts never exceed the chips in each list, so the indexing and RemoveRange
            // stay in range. For example, 27000 with one 10000 chip and four 5000 chips takes 1
            // and 3.
            GetChipCounts(chipValue, out numChips1000, out numChips5000, out numChips10000, true);

            for (int i = 0; i < numChips10000; i++)
            {
                chipsRemoveList.Add(chipsList10000[i]);
            }

            for (int i = 0; i < numChips5000; i++)
            {
                chipsRemoveList.Add(chipsList5000[i]);
            }

            for (int i = 0; i < numChips1000; i++)
            {
                chipsRemoveList.Add(chipsList1000[i]);
            }

            chipsList10000.RemoveRange(0, numChips10000);
            chipsList5000.RemoveRange(0, numChips5000);
            chipsList1000.RemoveRange(0, numChips1000);
        }

        // Any part of the value the chips can't cover is dropped, and the other chips stay on the
        // table.
        StartCoroutine(RemoveChipBehaviour(chipsRemoveList, newPos, bFinished));
    }

    /// <summary>
    /// StartCoroutine runs this up to its first yield, so chipsList loses the chips before
    /// RemoveChips returns.
    /// </summary>
    private IEnumerator RemoveChipBehaviour(List<Chip> chipsRemoveList, Vector3 newPos, bool bFinished)
    {
        foreach (Chip c in chipsRemoveList)
        {
            chipsList.Remove(c);
        }

        int index = 0;
        foreach (Chip c in chipsRemoveList)
        {
            // Offsets accumulate, so chips trail away from newPos in a random walk rather than
            // stacking on it.
            newPos.x += Random.Range(-20, 20);
            newPos.y += Random.Range(-10, 10);

            if (bFinished)
            {
                c.DestroyChip();
            }
            else
            {
                c.MoveChip(newPos);
            }

            chipsList.Remove(c);
            index++;

            // index reaches 4 on every fourth chip, so chips leave in batches of four, 0.03 s
            // apart.
            if (index > 3)
            {
                index = 0;
                yield return new WaitForSeconds(0.03f);
            }
        }
    }

    /// <summary>
    /// Greedy split into 10000, 5000 and 1000 counts. A remainder under 1000 is dropped, so 27500
    /// counts like 27000, and values under 1000 give all zeros. With bCheckChips each count is
    /// capped by its list, and the uncovered part passes down to the next smaller value.
    /// </summary>
    public void GetChipCounts(int chipValue, out int numChips1000, out int numChips5000, out int numChips10000, bool bCheckChips)
    {
        int remValue = chipValue;
        numChips10000 = 0;
        numChips5000 = 0;
        numChips1000 = 0;

        if (bCheckChips)
        {
            if (chipsList10000.Count > 0 && remValue >= 10000)
            {
                numChips10000 = remValue / 10000;

                if (numChips10000 > chipsList10000.Count)
                {
                    numChips10000 = chipsList10000.Count;
                }

                remValue -= (10000 * numChips10000);
            }

            if (chipsList5000.Count > 0 && remValue >= 5000)
            {
                numChips5000 = remValue / 5000;

                if (numChips5000 > chipsList5000.Count)
                {
                    numChips5000 = chipsList5000.Count;
                }

                remValue -= (5000 * numChips5000);
            }

            if (chipsList1000.Count > 0 && remValue >= 1000)
            {
                numChips1000 = remValue / 1000;

                if (numChips1000 > chipsList1000.Count)
                {
                    numChips1000 = chipsList1000.Count;
                }

                remValue -= (1000 * numChips1000);
            }
        }
        else
        {
            if (remValue >= 10000)
            {
                numChips10000 = remValue / 10000;
                remValue -= (10000 * numChips10000);
            }

            if (remValue >= 5000)
            {
                numChips5000 = remValue / 5000;
                remValue -= (5000 * numChips5000);
            }

            if (remValue >= 1000)
            {
                numChips1000 = remValue / 1000;
                remValue -= (1000 * numChips1000);
            }
        }
    }
}
