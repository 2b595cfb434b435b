/*
 * Holds one NPC's dialogue as numbered rows and steps through them. GetCurrentTalkRow returns the
 * current row's text and runs any TalkAction keyed to the same row number. It moves to the next
 * row only when that action succeeds or the row has none. HasNextRow then reports whether the
 * advanced cursor still points at a row. npcData carries the row cursor and the number of
 * TalkBegins calls as a serializable struct.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class BaseNpc
{
    protected GameManager gameManager;
    private bool lastTalkActionSuccess;

    public NpcData npcData;

    public string fancyName = "npc";
    // Level belongs to where the npc NORMALLY spawns, if they spawns there
    public String levelLocation = string.Empty;
    public bool canTrade = false;
    public List<SideQuest> sideQuests = new List<SideQuest>();
    public Dictionary<int, string> talkRows = new Dictionary<int, string>();
    public Dictionary<int, TalkAction> talkActions = new Dictionary<int, TalkAction>();

    /// <summary>
    /// Rows are numbered from 1, so the cursor starts there and the talk count starts at zero.
    /// </summary>
    public BaseNpc(GameManager gameManager)
    {
        this.gameManager = gameManager;
        this.npcData.currentTalkRow = 1;
        this.npcData.talkCount = 0;
    }

    public bool HaveSideQuests()
    {
        if (sideQuests.Count == 0)
        {
            return false;
        }

        return true;
    }

    public void TalkBegins()
    {
        this.npcData.talkCount += 1;
    }

    public string GetCurrentTalkRow()
    {
        // A cursor of 0 is treated as row 1, so default NpcData values still start the dialogue at
        // its first row.
        if (npcData.currentTalkRow == 0)
        {
            npcData.currentTalkRow = 1;
        }
        // This is a last TalkRow
        if (!talkRows.ContainsKey(this.npcData.currentTalkRow))
        {
            this.npcData.currentTalkRow -= 1;
        }

        string _talkRow = talkRows[this.npcData.currentTalkRow];

        // Check for any actions which needs to complete
        if (talkActions.ContainsKey(this.npcData.currentTalkRow))
        {
            // A failing action leaves the cursor where it is, so the same row and its action come
            // back on the next call.
            if (talkActions[this.npcData.currentTalkRow].Perform())
            {
                this.lastTalkActionSuccess = true;
            }
            else
            {
                this.lastTalkActionSuccess = false;
            }
        }
        else
        {
            this.lastTalkActionSuccess = true;
        }

        if (this.lastTalkActionSuccess == true)
        {
            this.npcData.currentTalkRow += 1;
        }
        return _talkRow;
    }

    /// <summary>
    /// Checked after GetCurrentTalkRow has advanced the cursor, so false means the row just
    /// returned was the last one.
    /// </summary>
    public bool HasNextRow()
    {
        if (talkRows.ContainsKey(this.npcData.currentTalkRow))
        {
            return true;
        }

        return false;
    }

    public enum Npc
    {
        BLACKSMITH,
        GUARD_AT_LEVEL_3,
        GUARD_AT_LEVEL_1,
        GUARD_AT_LEVEL_9,
        LUCKY_CHEST_VENDOR
    }

    [System.Serializable]
    public struct NpcData
    {
        public int currentTalkRow;
        public int talkCount;
    }
}
