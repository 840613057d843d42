/// <summary>
/// Pairs a PlayerFeelObject with an integer possCat; ToString appends the feel object's own
/// ToString text after possCat.
/// </summary>
public class ProcessRankObject
{
    public int possCat;
    public PlayerFeelObject feelObj;

    public ProcessRankObject(PlayerFeelObject feelObj,int possCat)
    {
        this.feelObj = feelObj;
        this.possCat = possCat;
    }

    public override string ToString()
    {
        return string.Format("possCat:{0},feelObj:{1}", possCat, feelObj);
    }
}
