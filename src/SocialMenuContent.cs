/*
 * The base class for social-menu tab content. SetType records the tab and maps it to an index.
 * Show is a virtual hook that does nothing here, and subclasses override it to build their content
 * when opened.
 */
using UnityEngine;

public class SocialMenuContent : MonoBehaviour
{
    private SocialMenuTab _tabType;
    private int _tabIndex;
    public SocialMenuTab tabType { get { return _tabType; } }
    public int tabIndex { get { return _tabIndex; } }

    public void SetType(SocialMenuTab type)
    {        
        Debug.Log("SetType; type:"+type);
        _tabType = type;
        // Profile views map to 0, friend lists to 1 and requests to 2. Any other tab keeps the
        // previous index.
        switch (tabType)
        {
            case SocialMenuTab.Profile:
            case SocialMenuTab.FriendProfile:
                _tabIndex = 0;
                break;
            case SocialMenuTab.Friends:
            case SocialMenuTab.FriendFriends:
                _tabIndex = 1;
                break;
            case SocialMenuTab.Requests:
                _tabIndex = 2;
                break;
        }
    }

    public virtual void Show (params object[] args) { }
}
