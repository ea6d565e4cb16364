/*
 * Defines display states for tree objects: whether an object has unsaved changes and what font
 * weight it shows. `States` holds one shared instance of each state, so objects can reuse and
 * compare them. A new object reports no changes and normal weight, while a not-saved object
 * reports changes, bold weight and a collapsed image.
 */
using Prism.Mvvm;
using RubiconConfigurator.UI.Properties;
using Shared.Properties;
using System;
using System.Windows;
namespace RubiconConfigurator.UI.Models.State
{
  internal class NewObjectState:BindableBase, IObjState
  {
    public ObjectState StateValue=>ObjectState.NEW;

    /// <summary>
    /// Never assigned in this class, so it stays null.
    /// </summary>
    public Uri IconUri { get; }

    public bool HasChanges => false;

    public FontWeight FontWeight => FontWeights.Normal;
  }

  internal class NotSavedState: IObjState
  {
    public ObjectState StateValue => ObjectState.NOTSAVED;

    public Uri IconUri {get; }

    public bool HasChanges => true;

    public FontWeight FontWeight => FontWeights.Bold;

    public Visibility ImgVisibility => Visibility.Collapsed;
  }

  static class States
  {
    public static IObjState Saved { get;} = new SavedState();

    public static IObjState New { get; } = new NewObjectState();

    public static IObjState NotSaved { get; } = new NotSavedState();

    public static IObjState SavedNotWrited { get; } = new SavedNotWritedState();
  }
}
