/*
 * Lets the player pick a buy-in with a scrollbar before sitting down or topping up. Start fixes
 * the range, the value of one percent (delta) and the starting rate; each scroll turns the slider
 * into a whole percent, maps it onto that range and updates rate and the remaining balance shown.
 * A sit-in click sends the current rate as a rebuy or as a sit-down at the selected place,
 * depending on the player's state.
 */
using System;
using UnityEngine;

namespace RalriRen
{
    public class SitDownController : Singleton<SitDownController>
    {
        //Settings.
        private decimal rate;
        private decimal curRate;
        private decimal minRate;
        private decimal maxRate;
        private decimal ballance;
        private decimal curBallance;
        public tk2dTextMesh textRate;
        public tk2dTextMesh textBallanse;
        public tk2dUIScrollbar scrollbar;
        public tk2dTextMesh minRateText;
        public tk2dTextMesh maxReteText;

        private float sliderValue;
        private int percent;
        /// <summary>
        /// A new value more than minStep below rate takes the second branch of scrollbar_OnScroll;
        /// every other value takes the balance-checked first branch.
        /// </summary>
        private int minStep = 100;
        private decimal delta;

        private void OnEnable()
        {
            Provider.Instance.EventManager.OnSitInClick += EventManager_OnSitInClick;
            scrollbar.OnScroll += scrollbar_OnScroll;
        }

        private void OnDisable()
        {
            Provider.Instance.EventManager.OnSitInClick -= EventManager_OnSitInClick;
            scrollbar.OnScroll -= scrollbar_OnScroll;
        }

        void scrollbar_OnScroll(tk2dUIScrollbar scroll)
        {
            // Rounding to two decimals and scaling gives a whole percent: 0.456 becomes 0.46 and
            // percent 46, so with minRate 100 and delta 7, curRate is 100 + 7 × 46 = 422.
            sliderValue = (float)Math.Round((decimal)scroll.Value, 2, MidpointRounding.AwayFromZero);
            percent = (int)(sliderValue * 100);
            curRate = minRate + (delta * percent);

            // Covers any increase and any decrease smaller than minStep: with rate 450, a curRate
            // of 380 enters here (480 > 450), while 340 does not (440).
            if(curRate + minStep > rate)
			{
                // Start already took the chips on the table off maxRate, so a rebuy cannot push
                // the stack past the table maximum.
                if (curRate <= maxRate)
                {
                    if (ballance - curRate > 0)
                    {
                        if (percent == 100)
                        {
                            curRate = maxRate;
                        }
                        rate = curRate;
                        curBallance = ballance - rate;
                        textRate.text = Provider.Instance.Helper.ConvertMoney(rate, 0, false);
                        textBallanse.text = Provider.Instance.Helper.ConvertMoney(curBallance, 0, false);
                    }
                    else
                    {
                        // When the balance cannot cover curRate, rate grows only by the whole part
                        // of what was left: balance 500, rate 450 and curBallance 50 give rate 500
                        // and curBallance 0.
                        curRate = rate + ((int)curBallance);
                        rate = curRate;
                        curBallance = ballance - rate;
                        textRate.text = Provider.Instance.Helper.ConvertMoney(rate, 0, false);
                        textBallanse.text = Provider.Instance.Helper.ConvertMoney(curBallance, 0, false);
                    }
                }
                else
                {
                    // Past the maximum the value is capped at maxRate, and rate changes only if
                    // the balance covers it; otherwise rate and the texts stay as they were.
                    curRate = maxRate;
                    if(ballance - curRate >= 0)
                    {
                        rate = curRate;
                        curBallance = ballance - rate;
                        textRate.text = Provider.Instance.Helper.ConvertMoney(rate, 0, false);
                        textBallanse.text = Provider.Instance.Helper.ConvertMoney(curBallance, 0, false);
                    }
                }
            }
            else if(curRate - minStep < rate)
			{
                // rate is set even when ballance is not positive; only the balance and text
                // updates depend on it.
                rate = curRate;
                if(ballance > 0)
				{
                    curBallance = ballance - rate;
                    textRate.text = Provider.Instance.Helper.ConvertMoney(rate, 0, false);
                    textBallanse.text = Provider.Instance.Helper.ConvertMoney(curBallance, 0, false);
                }
			}
        }

        public void InitRate(int step)
        {
            // Moves the slider step percentage points from the last handled percent, clamped to
            // 0..1: percent 40 and step 10 give 0.5.
            scrollbar.Value = Mathf.Clamp01((percent + step) / 100f);
        }

        void EventManager_OnSitInClick(UserState state)
        {
            // PlayerHolder's userState picks the call: in Fold, Play, SitIn or NoMoney the rate
            // goes to Rebuy, otherwise to SitDown.
            if (Singleton<PlayerHolder>.Instance.userState == UserState.Fold ||
                Singleton<PlayerHolder>.Instance.userState == UserState.Play ||
                Singleton<PlayerHolder>.Instance.userState == UserState.SitIn ||
                Singleton<PlayerHolder>.Instance.userState == UserState.NoMoney)
            {
                Provider.Instance.ConnectionManager.Rebuy(rate);
            }
            else
            {
                Provider.Instance.ConnectionManager.SitDown(rate, SingletonCustom<RoomGameManager>.Instance.selectedPlace);
            }
        }

        void Start()
        {
            if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo)
            {
                minRate = Singleton<PlayerHolder>.Instance.roomInfo.minBuyIn;
                maxRate = Singleton<PlayerHolder>.Instance.roomInfo.maxBuyIn;
                minRateText.text = Provider.Instance.Helper.ConvertMoney(minRate, 0, false);
                maxReteText.text = Provider.Instance.Helper.ConvertMoney(maxRate, 0, false);

                decimal userChips = SingletonCustom<RoomGameManager>.Instance.GetUserChips();
                // minBuyIn 100, maxBuyIn 1000, 200 chips on the table and balance 5000 give
                // maxRate 800; with balance 500, 700 is below 1000 and maxRate becomes 500.
                if (Singleton<PlayerHolder>.Instance.Balance + userChips >= maxRate)
                {
                    maxRate -= userChips;
                }
                else
                {
                    maxRate = Singleton<PlayerHolder>.Instance.Balance;
                }
                Debug.Log("<color=red> MaxRate: </color>" + maxRate);
            }
            else
            {
                // decimal.Parse throws if payment is not a number; minRate keeps its earlier
                // value, 0 on a fresh component.
                maxRate = decimal.Parse(Singleton<PlayerHolder>.Instance.roomInfo.payment);
                maxReteText.text = Provider.Instance.Helper.ConvertMoney(maxRate, 0, false);
            }
            delta = (maxRate - minRate) / 100;
            rate = minRate;
            textRate.text = Provider.Instance.Helper.ConvertMoney(rate, 0, false);
            InitBalance(Singleton<PlayerHolder>.Instance.Balance);
            RefreshBallance();
        }

        void InitBalance(decimal money)
        {
            ballance = money;
            if (textBallanse != null)
            {
                textBallanse.text = Provider.Instance.Helper.ConvertMoney(ballance, 0, false);
            }
        }

        void RefreshBallance()
        {
            if (ballance > 0)
            {
                curBallance = ballance - rate;
                textBallanse.text = Provider.Instance.Helper.ConvertMoney(curBallance, 0, false);
            }
        }
    }

}
