using System.Windows.Controls;

namespace ICheckBox
{
    /// <summary>
    /// The check box of the PA exclusive parameters view (the enable switch).
    /// </summary>
    public class MyCheckBox : CheckBox
    {
    }
}
