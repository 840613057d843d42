/*
 * Holds a menu type and the arguments to open it with, both fixed at construction.
 */
using System;

public class Notification
{
    public readonly Type notificationMenu;
    public readonly object[] menuArgs;

    public Notification(Type notificationMenu, params object[] menuArgs)
    {
        this.notificationMenu = notificationMenu;
        this.menuArgs = menuArgs;
    }
}
