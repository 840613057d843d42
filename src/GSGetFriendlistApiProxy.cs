/*
 * Loads a friend list, either the player's own game friends or the friends of another player, and
 * completes the action with a list of PlayerItem. Both paths parse each record into PlayerItem and
 * drop records that have no player data or an id already seen. Each kept item gets a blank
 * placeholder facebookAvatar and an avatar icon looked up by id. The own list marks every item as
 * not the user, while the other list marks the entry matching the signed-in user's id.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using IxdeTo.PokerWorld.Items;

public class GSGetFriendlistAPIProxy : IAPIProxy
{
	private List<string> _interestedActions = new List<string>() { "backendGetSocialFriendlist" };
	public List<string> interestedActions => _interestedActions;

	private int _instanceId;
	public int instanceId { get => _instanceId; set => _instanceId = value; }

	public void ReportAction( string actionName, BuildPlatform platform, params object[] args ) {

        // Defaults to "", so a call with no arguments loads the player's own friends.
        string friendId = "";

        if ( args.Length > 0 )
            friendId = args[0] as string;

        // Passing the signed-in user's own id also takes the own-friends path, which uses
        // ListGameFriendsRequest instead of the custom event.
        if ( friendId == "" || friendId == SocialManager.Instance.UserAccountDetails.userId ) {
            GetOwnFriends( actionName );
        }
        else {
            GetFriendsofFriend( actionName, friendId );
        }
    }

    private void GetOwnFriends( string actionName ) {
        new ListGameFriendsRequest().
			Send( ( response ) => {
						  if ( !response.HasErrors ) {

                              List<PlayerItem> playerList = new List<PlayerItem>();

                              GSEnumerable<ListGameFriendsResponse._Player> friendList = response.Friends;

                              List<string> friendbackup = new List<string>();//WORKAROUND Bug GameSparks, sometimes sends back same record twice

                              foreach (var player in friendList ) {
                                  // Each record's raw JSON is mapped directly onto PlayerItem, so
                                  // its keys have to match PlayerItem's field names.
                                  PlayerItem playerItem = JsonUtility.FromJson<PlayerItem>(player.JSONString);

                                  //WORKAROUND Bug GameSparks, sometimes sends back same record twice
                                  if(playerItem.scriptData.playerData != null && friendbackup.IndexOf(playerItem.id) == -1)
                                  {
                                    playerList.Add(playerItem);
                                    friendbackup.Add(playerItem.id);
                                  }
                                  else 
                                  {
                                      Debug.Log("<color=red>GSGetFriendlistAPIProxy; FOUND DUPLICATE FRIEND!</color> name:" + playerItem.displayName + ", id:" + playerItem.id);
                                  }
                              }

                              // The avatar category is fetched once here and then scanned for
                              // every kept player.
                              ItemCategory avatarsItemCategory = ItemLibrary.GetItemsByCategory(IxdeTo.PokerWorld.Items.Category.AVATARS);

                              for (int i = 0; i < playerList.Count; i++) {
                                  playerList[i].isUser = false;
                                  // A new 100 by 100 texture, wrapped as a full-size sprite with a
                                  // centred pivot, stands in for the picture.
                                  playerList[i].facebookAvatar = Sprite.Create(new Texture2D(100, 100), new Rect(0.0f, 0.0f, 100, 100), new Vector2(0.5f,0.5f));

                                  // The loop checks every avatar item without breaking out. If
                                  // several items share the id, the last one's icon is kept; with
                                  // no match, userAvatar keeps its parsed value.
                                  foreach (Item avatarItem in avatarsItemCategory.items) {
                                      if (avatarItem.id == playerList[i].scriptData.playerData.Avatar) {
                                          playerList[i].userAvatar = ItemLibrary.GetIcon(avatarItem);
                                      }
                                  }
                              }

                              // The trailing "" marks this as the own list. GetFriendsofFriend
                              // passes the friend's id in this position instead.
                              APIManager.Instance.CompleteAPIAction( actionName, this, "", playerList, "" );

                          } else {
                              APIManager.Instance.FailAPIAction( actionName, this, response.Errors.JSON );
						  }
					  } );
    }


    private void GetFriendsofFriend(string actionName, string playerId) {

        new LogEventRequest().SetEventKey("GET_FRIENDS_LIST").SetEventAttribute("friendId", playerId)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {

                    List<PlayerItem> playerList = new List<PlayerItem>();

                    // The event response returns the friends in its script data, under the
                    // "friends" key.
                    var friendList = response.ScriptData.GetGSDataList("friends");

                    List<string> friendbackup = new List<string>();//WORKAROUND Bug GameSparks, sometimes sends back same record twice

                    foreach (var player in friendList)
                    {
                        PlayerItem playerItem = JsonUtility.FromJson<PlayerItem>(player.JSON);

                        //WORKAROUND Bug GameSparks, sometimes sends back same record twice
                        if (playerItem.scriptData.playerData != null && friendbackup.IndexOf(playerItem.id) == -1)
                        {
                            playerList.Add(playerItem);
                            friendbackup.Add(playerItem.id);
                        }
                        else
                        {
                            Debug.Log("<color=red>GSGetFriendlistAPIProxy; FOUND DUPLICATE FRIEND!</color> name:" + playerItem.displayName + ", id:" + playerItem.id);
                        }
                    }

                    ItemCategory avatarsItemCategory = ItemLibrary.GetItemsByCategory(IxdeTo.PokerWorld.Items.Category.AVATARS);

                    for (int i = 0; i < playerList.Count; i++)
                    {
                        // The signed-in player can appear in another player's friend list, and
                        // that entry alone gets isUser set to true.
                        if (playerList[i].id == SocialManager.Instance.UserAccountDetails.userId)
                        {
                            playerList[i].isUser = true;
                        }
                        else
                        {
                            playerList[i].isUser = false;
                        }

                        playerList[i].facebookAvatar = Sprite.Create(new Texture2D(100, 100), new Rect(0.0f, 0.0f, 100, 100), new Vector2(0.5f, 0.5f));

                        foreach (Item avatarItem in avatarsItemCategory.items)
                        {
                            if (avatarItem.id == playerList[i].scriptData.playerData.Avatar)
                            {
                                playerList[i].userAvatar = ItemLibrary.GetIcon(avatarItem);
                            }
                        }
                    }

                    // The playerId is returned with the list so the listener knows whose friends
                    // these are.
                    APIManager.Instance.CompleteAPIAction(actionName, this, "", playerList, playerId);

                }
                else
                {
                    APIManager.Instance.FailAPIAction(actionName, this, response.Errors.JSON);
                }
            });
    }

    public void Start() {

    }
}
