/*
 * Holds the bet or raise amount chosen with the table sliders and keeps the amount labels in sync.
 * Init sets the range from the small bet and, outside the Raise state, from the player's stack.
 * SetData maps a 0 to 1 slider fraction to a stepped amount; SetValue shifts the amount by a given
 * value and moves the slider to match. Both report to OnMaxAmount whether the amount is exactly at
 * the maximum.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SliderDataController : Singleton<SliderDataController>
{
    public decimal amount = 0;
    private decimal maxAmount = 0;
    private decimal minAmount = 0;
    private decimal previosValue = 0;
    private decimal changeValueStep = 0;
    private SliderState sliderState = SliderState.None;

    public Text meshRase = null;
    public Text viewerMeshRase = null;
    public Text meshBet = null;
    public Text viewerMeshBet = null;
    public Slider betSlider = null;
    public Slider raseSlider = null;
    public Action<bool> OnMaxAmount = null;

    /// <summary>
    /// While true, the next SetData call leaves amount unchanged and only clears the flag. SetValue
    /// sets it just before writing a slider value, so that SetData call does not overwrite
    /// SetValue's amount.
    /// </summary>
    public bool blockSliderUpdateData = false;

    public void SetSliderState(SliderState state)
    {
        sliderState = state;
    }

    public void Init()
    {
        DisableViverText();
        if (sliderState == SliderState.Raise)
        {
            // In the Raise state, a minimum already set through SetMinAmount is kept, and only
            // zero falls back to the small bet. maxAmount is not touched here, so SetMaxAmount
            // must supply it.
            if (minAmount == 0)
            {
                minAmount = Singleton<PlayerHolder>.Instance.gameInfo.smallBet;
            }
        }
        else
        {
            minAmount = Singleton<PlayerHolder>.Instance.gameInfo.smallBet;
            if (SingletonCustom<RoomGameManager>.Instance.playerController != null)
            {
                maxAmount = SingletonCustom<RoomGameManager>.Instance.playerController.GetUserStack();
            }
        }
        amount = minAmount;
        // The step is half the small bet; for example, a small bet of 10 gives steps of 5 for
        // Clamp.
        changeValueStep = Singleton<PlayerHolder>.Instance.gameInfo.smallBet / 2;
        meshRase.text = Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT);
        meshBet.text = Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT);
    }

    public void SetMinAmount(decimal amount)
    {
        minAmount = amount;
    }

    public void SetMaxAmount(decimal amount)
    {
        // The maximum adds the player's GetShapeData value to the given amount, so
        // playerController must be non-null here.
        maxAmount = amount + SingletonCustom<RoomGameManager>.Instance.playerController.GetShapeData();
    }

    public void SetData(float percent)
    {
        if (!blockSliderUpdateData)
        {
            // Example: with min 10, max 100, step 5 and percent 0.53, this gives 10 + 47.7 = 57.7,
            // which Clamp steps down to 55.
            amount = Clamp(minAmount + ((maxAmount - minAmount) * (decimal)percent));
            meshRase.text = Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT);
            meshBet.text = Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT);

            if (amount == maxAmount)
            {
                if (OnMaxAmount != null)
                {
                    OnMaxAmount(true);
                }
            }
            else
            {
                if (OnMaxAmount != null)
                {
                    OnMaxAmount(false);
                }
            }
        }
        else
        {
            Singleton<SliderDataController>.Instance.blockSliderUpdateData = false;
        }
    }

    public void SetValue(decimal value)
    {
        // A change that would leave the range minAmount to maxAmount is ignored entirely; the
        // amount does not move partway to the edge.
        if (amount + value >= minAmount && amount + value <= maxAmount)
        {
            amount += value;
            // The range is re-read after the amount has changed, so a new stack or small bet
            // affects only the slider position below, not this bounds check.
            if (sliderState == SliderState.Raise)
            {
                if (minAmount == 0)
                {
                    minAmount = Singleton<PlayerHolder>.Instance.gameInfo.smallBet;
                }
            }
            else
            {
                minAmount = Singleton<PlayerHolder>.Instance.gameInfo.smallBet;
                if (SingletonCustom<RoomGameManager>.Instance.playerController != null)
                {
                    maxAmount = SingletonCustom<RoomGameManager>.Instance.playerController.GetUserStack();
                }
            }
            meshRase.text = Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT);
            meshBet.text = Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT);
            if (amount == maxAmount)
            {
                if (OnMaxAmount != null)
                {
                    OnMaxAmount(true);
                }
            }
            else
            {
                if (OnMaxAmount != null)
                {
                    OnMaxAmount(false);
                }
            }
            blockSliderUpdateData = true;
            if (sliderState == SliderState.Raise)
            {
                // The slider position is the amount's fraction of the range; for example, amount
                // 60 in a range of 10 to 100 gives about 0.556.
                raseSlider.value = (float)((amount - minAmount) / (maxAmount - minAmount));
            }
            else
            {
                betSlider.value = (float)((amount - minAmount) / (maxAmount - minAmount));
            }
        }
    }

    /// <summary>
    /// Rounds toward zero to a multiple of the step, but not below the minimum. The max is returned
    /// as is only when it is hit exactly, so values just under the max are stepped down.
    /// </summary>
    private decimal Clamp(decimal value)
    {
        if (value <= minAmount) return minAmount;
        if (value == maxAmount) return maxAmount;
        // The cast truncates. With max 97, the value 96.13 divided by 5 gives 19.2, which becomes
        // 19 and returns 95, so 97 is reached only when the value equals 97 exactly.
        int roundValue = (int)(value / changeValueStep);
        return Math.Max(roundValue * changeValueStep, minAmount);
    }

    public void SetViewerText(string text)
    {
        // Replaces both editable amount labels with viewer labels showing the given text.
        // DisableViverText switches back, and Init calls it first.
        meshRase.transform.gameObject.SetActive(false);
        viewerMeshRase.transform.gameObject.SetActive(true);
        viewerMeshRase.text = text;

        meshBet.transform.gameObject.SetActive(false);
        viewerMeshBet.transform.gameObject.SetActive(true);
        viewerMeshBet.text = text;
    }

    public void DisableViverText()
    {
        if (meshRase != null)
        {
            meshRase.transform.gameObject.SetActive(true);
        }
        if (viewerMeshRase != null)
        {
            viewerMeshRase.transform.gameObject.SetActive(false);
        }
        if (meshBet != null)
        {
            meshBet.transform.gameObject.SetActive(true);
        }
        if (viewerMeshBet != null)
        {
            viewerMeshBet.transform.gameObject.SetActive(false);
        }
    }
}
