/*
 * Bindable model for one flag choice: it holds an icon name, a selected flag and a command, and
 * each setter notifies listeners through SetProperty under its property name.
 */
using Gravity.DataBinding;
using UnityEngine;

public class FlagItemModel : BindableObject
{
    string iconName;

    public string IconName
    {
        get
        {
            return iconName;
        }
        set
        {
            SetProperty(ref iconName, value, "IconName");
        }
    }

    bool selected;
    public bool Selected
    {
        get
        {
            return selected;
        }
        set
        {
            SetProperty(ref selected, value, "Selected");
        }
    }
    public ICommand SelectCommand
    {
        get; set;
    }
}
