/*
 * Builds and scrolls a leaderboard for one of two weekly world rankings. Once the list is
 * available, createRankingList puts the user's own row at the top of the content, adds rows for
 * the first five ranks below it and sizes the content for the whole list. After that,
 * onScrollValueChanged keeps a five-row window near the visible position active, creates missing
 * rows through createItem and hides the rest. Both paths share worldItems, which is indexed by
 * rank, so rows must be appended in rank order.
 */
using System;
using System.Collections.Generic;
using ZBTexasPoker;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardScrollView : MonoBehaviour {
    public GameObject loading;
    public LeaderBoardItemHolder itemPrefab;
    public RectTransform content;

    [HideInInspector]
    public bool isWorldRankingLoaded;

    [HideInInspector]
    public LeaderBoardItemHolder meItem;
    [HideInInspector]
    public LeaderBoardItemHolder meItemInList;
    private const int itemHeight = 90;
    private const int smallItemHeight = 140;
    /// <summary>
    /// Content y at the last window update; scrolling is ignored until the content moves a whole
    /// row (90) away from this value.
    /// </summary>
    private float lastY;
    private List<LeaderBoardItemHolder> worldItems;
    private RankingType rankingType;

    // Use this for initialization
    void Start() {
        worldItems = new List<LeaderBoardItemHolder>();
        loading.SetActive(true);
    }

    public void createRankingList(RankingType type) {
        if (!gameObject.activeSelf)
            return;

        // rankingType is stored before the loaded check, so later calls still change the type that
        // createItem reads for rows built afterwards.
        rankingType = type;
        if (isWorldRankingLoaded)
            return;

        List<PlayerData> rankingList = null;
        int myWeekPos = 0;
        if (type == RankingType.RankingTypeWorldWeekly) {
            rankingList = ZBTexasPokeGame.getInstance().getWorldWeeklyRankingList();
            myWeekPos = ZBTexasPokeGame.getInstance().myRankWeekWin;
        }
        else if (type == RankingType.RankingTypeWorldWeeklyChips) {
            rankingList = ZBTexasPokeGame.getInstance().getWorldWeeklyChipsRankingList();
            myWeekPos = ZBTexasPokeGame.getInstance().myRankWeekChips;
        }

        // A null list leaves the loading indicator up and isWorldRankingLoaded false, so a later
        // call can try again.
        if (rankingList != null) {

            loading.SetActive(false);

            PlayerData me = ZBTexasPokeGame.getInstance().player;

            LeaderBoardItemHolder myItem = GameObject.Instantiate(itemPrefab);
            myItem.setPlayer(me,false,false,rankingType);
            myItem.transform.SetParent(content, false);
            myItem.trans.anchoredPosition = new Vector2(0, 0);
            // The game's week rank is passed minus one, matching the zero-based index that list
            // rows receive.
            myItem.setPos(myWeekPos - 1);
            myItem.setRankChange();
            meItem = myItem;

            for (int i = 0; i < 5 && i < rankingList.Count; i++) {
                LeaderBoardItemHolder item = GameObject.Instantiate(itemPrefab);

                PlayerData data = rankingList[i];

                // A row whose id matches the user is given the game's own player object and is
                // remembered as meItemInList.
                if (data.getId() == ZBTexasPokeGame.getInstance().player.getId()) {
                    data = ZBTexasPokeGame.getInstance().player;
                    meItemInList = item;
                }

                item.setPlayer(data, false, false, rankingType);
                item.transform.SetParent(content, false);
                // Row i sits one row below the own row at y 0, so index 2 lands at y -270.
                item.trans.anchoredPosition = new Vector2(0, -itemHeight * (i + 1));
                item.setPos(i);
                if (i > 5)
                    item.gameObject.SetActive(false);

                worldItems.Add(item);
            }

            // The height covers every entry plus the own row, so 100 entries give 90 × 101 = 9090,
            // although only five list rows exist so far.
            content.sizeDelta = new Vector2(0, itemHeight * (rankingList.Count + 1));
            isWorldRankingLoaded = true;
        }

    }

    public void onScrollValueChanged(Vector2 v2) {
        if (worldItems == null || worldItems.Count==0) {
            return;
        }
        // The event argument is unused; the window is worked out from the content's anchored
        // position.
        float y = content.anchoredPosition.y;
        if (Math.Abs(y - lastY) < itemHeight) {
            return;
        }

        lastY = y;
        // For example, y 450 gives rankstart 5, so indices 4 to 8 are shown and every other
        // created row is hidden.
        int rankstart = (int)(y / itemHeight);
        for (int i = 0; i < LeaderBoardHolder.topNumber; i++) {
            if (i >= rankstart - 1 && i < rankstart + 4) {
                LeaderBoardItemHolder item;
                if (i < worldItems.Count) {
                    item = worldItems [i];
                } else {
                    // Ranks a fast scroll skipped are created first, hidden, so worldItems grows
                    // strictly in index order and worldItems[i] stays the row for rank i.
                    while (worldItems.Count < i) {
                        createItem(worldItems.Count).gameObject.SetActive(false);
                    }
                    item = createItem(i);
                }
                
                // The head image is refreshed only when a row becomes visible again.
                if (!item.gameObject.activeSelf) {
                    item.gameObject.SetActive (true);
                    item.updateHeadImg ();
                }
            }else{
                if(i<worldItems.Count && worldItems[i].gameObject.activeSelf){
                    worldItems[i].gameObject.SetActive(false);
                }
            }
        }
    }

	private LeaderBoardItemHolder createItem(int i){
        List<PlayerData> list = null;
        if (rankingType == RankingType.RankingTypeWorldWeekly) {
            list =  ZBTexasPokeGame.getInstance().getWorldWeeklyRankingList();
        }
        else if (rankingType == RankingType.RankingTypeWorldWeeklyChips) {
            list =  ZBTexasPokeGame.getInstance().getWorldWeeklyChipsRankingList();
        }

        LeaderBoardItemHolder item = GameObject.Instantiate(itemPrefab);

        // Requires rankingType to be one of the two weekly types and i to be a valid index into
        // that list.
        PlayerData data=list[i];

        if(data.getId()==ZBTexasPokeGame.getInstance().player.getId()){
            data=ZBTexasPokeGame.getInstance().player;
            meItemInList=item;
        }

        item.setPlayer(data, false, false, rankingType);
        item.transform.SetParent(content, false);
        item.trans.anchoredPosition = new Vector2(0, -itemHeight * (i + 1));
        item.setPos(i);

        // Appending here is what keeps worldItems indexed by rank, so callers must ask for indices
        // in ascending order.
        worldItems.Add(item);

        return item;
    }
}
