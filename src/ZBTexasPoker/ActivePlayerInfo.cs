/*
 * Holds one seated player's state: chips, hole cards, status, the bet for the current round, the
 * last call type, stand-up state and gifts. Most changes to status, cards, money or the round pass
 * DateTime.Now.Ticks to setSync, inherited from ValidableObjcet. addToRoundbet, setCallType, the
 * stand-up setters and setGifts do not. lastCallType uses -2 for no action this round and -1 for
 * folded.
 */
using UnityEngine;

namespace ZBTexasPoker
{
    public class ActivePlayerInfo : ValidableObjcet
    {
        private long activeMoney;

        public bool isDealer { get; set; }
        public PlayerStatus currentStatus { get; set; }
        public int card1 { get; set; }
        public int card2 { get; set; }

        public int position;
        long roundbet;

        int lastCallType;

        //站立
        bool isStandUp;

        long standUpMoney;

        //礼物
        string gifts;

        public ActivePlayerInfo()
        {
            activeMoney = 0;
            // reset does not touch money, so the constructor zeroes it first; roundbet, position,
            // stand-up state and gifts keep their defaults.
            reset();
        }

        public void reset()
        {
            currentStatus = PlayerStatus.Watching;
            // A card value of -1 means no card is held.
            card1 = -1;
            card2 = -1;
            lastCallType = -2;

            setSync(System.DateTime.Now.Ticks);
        }

        public void changeStatus(PlayerStatus newstatus)
        {
            // Setting InAction again still stamps a sync, so a repeated turn counts as a change;
            // any other unchanged status is ignored.
            if (this.currentStatus != newstatus || this.currentStatus == PlayerStatus.InAction)
            {
                this.currentStatus = newstatus;
                setSync(System.DateTime.Now.Ticks);
            }
        }

        public void dealCard(int card1, int card2)
        {
            this.card1 = card1;
            this.card2 = card2;
            setSync(System.DateTime.Now.Ticks);
        }

        public void fold()
        {
            this.card1 = -1;
            this.card2 = -1;
            // Folding clears the cards and sets the -1 marker that isFolded tests.
            lastCallType = -1;
            setSync(System.DateTime.Now.Ticks);
        }

        public bool isFolded()
        {
            return lastCallType == -1;
        }

        public bool isPlayingGame()
        {
            return (currentStatus == PlayerStatus.InAction) || (currentStatus == PlayerStatus.WaitForAction);
        }

        public long getActiveMoney()
        {
            return activeMoney;
        }

        public void setActiveMoney(long money)
        {
            setActiveMoney(money, true);
        }

        public void setActiveMoney(long money, bool update)
        {
            // An unchanged amount skips the stamp even when update is true; with update false, the
            // money changes without a stamp.
            if (activeMoney != money)
            {
                activeMoney = money;
                if (update)
                {
                    setSync(System.DateTime.Now.Ticks);
                }
            }
        }

        public void addToRoundbet(long bet)
        {
            roundbet += bet;
        }

        public void clearRoundbet(bool keepfold)
        {
            roundbet = 0;
            // Example: a folded player cleared with keepfold true stays at -1 into the next round.
            // Every other player, or a folded one cleared with keepfold false, returns to -2.
            if (lastCallType != -1)
            {
                lastCallType = -2;
            }
            else if (!keepfold)
            {
                lastCallType = -2;
            }
            setSync(System.DateTime.Now.Ticks);
        }

        public long getRoundbet()
        {
            return roundbet;
        }

        public void setCallType(int type)
        {
            this.lastCallType = type;
        }

        public int getCallType()
        {
            return lastCallType;
        }

        public void setStandUp(bool ison)
        {
            Debug.Log("设置standup: " + ison);
            isStandUp = ison;
        }

        public void setStandUpMoney(bool stand)
        {
            if (stand)
            {
                // Records the chips held at the moment of standing; sitting resets it to 0.
                standUpMoney = activeMoney;
            }
            else
            {
                standUpMoney = 0;
            }
        }

        public long getStandUpMoney()
        {
            return standUpMoney;
        }

        public bool getStandUp()
        {
            Debug.Log("获取standup: " + isStandUp);
            return isStandUp;
        }

        public void setGifts(string gifts)
        {
            this.gifts = gifts;
        }

        public string getGifts()
        {
            return gifts;
        }
    }
}
