/// <summary>
/// One entry of a drop-down list: the text shown and the id it stands for.
/// </summary>
public class DropdownItem
{
    public string m_Text;
    public int m_Id;

    public DropdownItem(string i_Text, int i_Id)
    {
        m_Text = i_Text;
        m_Id = i_Id;
    }
}
