/*
 * Delays a form's startup work and turns data rows into id/name pairs shown in combo boxes.
 * InitializeTool starts a Windows Forms timer when constructed; its first tick, about a second
 * later on the UI thread, runs the supplied function once under a wait cursor and then sets
 * Completed. Item holds an integer Id and a Name read from the "Id" and "Name" columns, and its
 * static helpers find and select entries in a ComboBox by Id, which requires every entry in the
 * box to be an Item.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Zentevo.Windows.Forms;
using Zentevo.WindowsCE.Forms;


namespace Zentevo.Windows.Forms
{
  public sealed class InitializeTool : IDisposable
  {
    private readonly InitializeFunction _initFunction;
    private Timer _initializeTimer;
    private int _initializeTimerCounter;
    private bool _initializeCompleted;


    public InitializeTool(InitializeFunction initFunction)
    {
      this._initFunction= initFunction;

      _initializeTimer = new Timer();
      _initializeTimer.Interval = 1000;
      _initializeTimer.Tick += new EventHandler(InitializeTimer_Tick);
      _initializeTimer.Enabled = true;
    }


    public bool Completed
    {
      get { return this._initializeCompleted; }
    }


    #region IDisposable Members

    public void  Dispose()
    {
      if (_initializeTimer != null)
        _initializeTimer.Dispose();
    }

    #endregion


    void InitializeTimer_Tick(object sender, EventArgs e)
    {
      // The timer is switched off before the work so no further ticks arrive while the function
      // runs, and the counter turns any later tick into a no-op.
      _initializeTimer.Enabled= false;
      _initializeTimerCounter++;
      if (_initializeTimerCounter > 1)
        return;

      WaitCursor.Show();
      _initFunction();
      WaitCursor.Hide();

      _initializeCompleted= true;

      // The timer is released after the first tick and the field set to null, which is why Dispose
      // checks for null.
      _initializeTimer.Dispose();
      _initializeTimer= null;
    }
  }


  public class Item
  {
    private readonly int _id;
    private readonly string _name;


    public Item(int id, string name)
    {
      this._id= id;
      this._name= name;
    }


    public Item(DataRow item)
    {
      this._id= (int) item["Id"];
      this._name= (string) item["Name"];
    }


    public int Id
    {
      get { return this._id; }
    }


    public string Name
    {
      get { return this._name; }
    }


    public static Item[] GetItems(DataRow[] rows)
    {
      return Item.GetItems(rows, true);
    }


    public static Item[] GetItems(DataRow[] rows, bool mandatory)
    {
      // With mandatory false, an extra slot at index 0 holds a blank entry with Id -1; e.g. 3 rows
      // give 4 items.
      Item[] items= new Item[mandatory ? rows.Length : rows.Length + 1];
      int index= 0;
      if (!mandatory)
        items[index++]= new Item(-1, string.Empty);

      foreach (DataRow row in rows)
        items[index++]= new Item((int) row["Id"], (string) row["Name"]);

      return items;
    }


    public static int IndexOf(ComboBox comboBox, Item item)
    {
      if (item == null)
        return -1;

      int count= comboBox.Items.Count;
      // Matches by Id only, so a different instance with the same Id is found; an entry that is
      // not an Item makes the cast throw.
      for (int i= 0; i < count; i++)
        if (((Item) comboBox.Items[i]).Id == item.Id)
          return i;

      return -1;
    }


    public static bool Contains(ComboBox comboBox, Item item)
    {
      return (Item.IndexOf(comboBox, item) != -1);
    }


    public static bool SelectItem(ComboBox comboBox, Item item)
    {
      int index= Item.IndexOf(comboBox, item);
      if (index == -1)
        return false;

      comboBox.SelectedIndex= index;
      return true;
    }


    public static bool SelectItem(ComboBox comboBox, int id)
    {
      foreach (Item item in comboBox.Items)
      {
        if (item.Id == id)
        {
          comboBox.SelectedItem= item;
          return true;
        }
      }

      // Unlike the Item overload, which leaves the selection alone, a missing id here clears the
      // current selection.
      comboBox.SelectedItem= null;
      return false;
    }
  }
}
