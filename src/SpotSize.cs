/*
 * Enums that describe a map spot: its size, its lock state including the reason it is locked, and
 * its kind, such as notorious, main or daily challenge.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using DG.Tweening;

public enum SpotSize {
    Small, Medium, Large
}

public enum SpotState {
    Unlocked, Locked, LockedByCluster, LockedByReputation, LockedByReputationAndLinks, LockedByLevel, LockedByLevelAndLinks, LockedByLinks, LockedByBeta, Completed
}

public enum SpotType {
    Normal, NotoriousSpot, MainSpot, DailyChallengeSpot, TROPHY
}
