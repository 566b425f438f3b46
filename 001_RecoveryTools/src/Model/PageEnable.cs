/*
 * Keeps an enabled flag for each of two fixed page types, both starting false, which callers read
 * by type or walk by index. GetPageType yields null for a disabled entry, and SetValue(bool)
 * enables exactly one of the two.
 */
using RecoveryTools.Views.Pages.M3City.Algorithm;

namespace RecoveryTools.Model;

public class PageEnable
{
    public bool isInit = false;
    private Dictionary<Type,bool> _pageStatus = new()
    {
         {typeof(HeaterSettings), false},
         {typeof(ElectricModePage), false}
    };
    public bool GetValue(Type viewModelType, out bool success)
    {
        
         success = _pageStatus.TryGetValue(viewModelType,out bool pageEnable);
         return pageEnable;
    }

    public void SetValue(Type page, bool value)
    {
        // Types outside the dictionary are ignored and leave isInit unchanged.
        if (this._pageStatus.TryGetValue(page, out bool pageEnable) == false) return;

        this._pageStatus[page] = value;
        this.isInit = true;
    }

    public void SetValue(bool value)
    {
        if (value) 
        {
            SetValue(typeof(HeaterSettings), true);
            SetValue(typeof(ElectricModePage), false);
        }
        else
        {
            SetValue(typeof(HeaterSettings), false);
            SetValue(typeof(ElectricModePage), true);
        }
        isInit = true;

    }

    public int GetCount() => this._pageStatus.Count;

    /// <summary>
    /// An index outside 0 to GetCount() - 1 makes ElementAt throw.
    /// </summary>
    public Type? GetPageType(int index)
    {
        if (this._pageStatus.ElementAt(index).Value == false) return null;
        return this._pageStatus.ElementAt(index).Key;
    }
}
