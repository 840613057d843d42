/*
 * Notification kinds for status symbols and unlocked areas.
 */
using UnityEngine;

public enum NotificationType {
    STATUS_SYMBOL_AVAILABLE,
    AREA_UNLOCKED,
    STATUS_SYMBOL_CATEGORY_UNLOCKED
}
