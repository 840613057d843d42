/*
 * A static clipboard wrapper that creates one AndroidBoard on first use and forwards text reads
 * and writes to it.
 */
using UnityEngine;
using IxdeTo;

public class UniClipboard {
    private static IBoard _board;
    private static IBoard board {
        get {
            if (_board == null) {
                _board = new AndroidBoard();
            }
            return _board;
        }
    }

    public static void SetText(string str) {
        Debug.Log("SetText");
        board.SetText(str);
    }

    public static string GetText() {
        return board.GetText();
    }
}
