/*
 * Sets up a pooled floating number for a value: it picks one of two animator positions, colours
 * the text red for negative values and green otherwise, and writes the value as short currency
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using AldaRex;
using CodeStage.AntiCheat.ObscuredTypes;

public class DamageText : PoolObject
{
    public Animator myAnimator;
    public Text txtDamage;
    public RectTransform myRectTransform;

    protected override void Started()
    {
        base.Started();

        if (myRectTransform == null)
            myRectTransform = GetComponent<RectTransform>();
    }

    public void Intialise(int val)
    {
        // Random.Range with int arguments excludes the upper bound, so position is 0 or 1.
        myAnimator.SetInteger("position", Random.Range(0, 2));

        if(val <0)
            txtDamage.color = new Color(1, 0, 0, 0);
        else
			txtDamage.color = new Color(0, 1, 0, 0);

        // When bIsCoins is false, integer division by 20 truncates toward zero; for example, -45
        // becomes -2.
        if(!GlobalVariables.bIsCoins)
            val = val / 20;
                txtDamage.text = val.toShortCurrency(true);
    }
}
