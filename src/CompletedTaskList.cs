/*
 * Pairs a serializable finished-task record with a globally reachable list that passes
 * PortfolioItem data to its pooled scroll base.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CompletedTask
{
    public string download_url;
    public Challenge challengeInfo = null;
    public Quest questInfo = null;
}

public class CompletedTaskList : PooledScrollRect<PortfolioItem, CompletedTaskElement>
{
    public static CompletedTaskList instance;

    private void Awake() {
        // Whichever instance wakes last becomes the shared reference.
        instance = this;
    }

    public void SetItems(List<PortfolioItem> items) {
        // The list reference is stored, not copied.
        _scrollListData = items;
        EnableVertical();
    }

    public void ClearActive() {
        ClearActiveElements();
    }
}
