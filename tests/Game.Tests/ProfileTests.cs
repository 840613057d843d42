using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("game")]
public class ProfileTests
{
    readonly ITestOutputHelper o;
    public ProfileTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Probe()
    {
        using var run = new GameRun();
        run.Wait(30);
        run.Tap("PersonalMessageMenu.Hide");
        o.WriteLine(run.Tap("ProfileHUDButton.OnClick"));
        run.Wait(3);
        var sel = UnityEngine.Object.FindObjectOfType<ProfileMenuAvatarSelector>();
        var cont = sel.avatarContainer;
        o.WriteLine("container " + cont.position + " anch " + cont.anchoredPosition);
        foreach (Transform c in cont) o.WriteLine(c.name + " " + c.position + " " + c.gameObject.activeSelf);
        o.WriteLine("first active: " + UnityEngine.Object.FindObjectsOfType<ProfileMenuAvatar>().First(a => a.isActiveAndEnabled).name);
        o.WriteLine("avatar " + PlayerManager.Instance.UserAvatar.name);
        var cam = GameObject.FindGameObjectWithTag("UICam").GetComponent<Camera>();
        o.WriteLine("center " + cam.ViewportToWorldPoint(new Vector3(.5f, .5f, 0)));
    }
}
