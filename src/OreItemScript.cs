/// <summary>
/// The piece of an ore deposit that is mined ("oreItem"): m_workTime physics steps of digging,
/// then its item (DrawableItemScript.m_itemLid) drops through onPutReward.
/// </summary>
public class OreItemScript : ItemCommonScript
{
	public int m_workTime;
}
