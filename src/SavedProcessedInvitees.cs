/*
 * Holds a list of invitee id strings.
 */
using System.Collections.Generic;

class SavedProcessedInvitees
{
    public List<string> list = new List<string>();
}
