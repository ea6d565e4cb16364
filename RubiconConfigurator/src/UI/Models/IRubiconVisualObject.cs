/*
 * Contract for a node in the configurator tree: display properties such as name, hint, image,
 * visibility and status text, plus selection, expansion, connection and save state through
 * StateContext, and the operations that read, write, apply and save its configuration, return its
 * file, and GetHelp.
 */
using RubiconConfigurator.UI.Models.State;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Interfaces;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System;

namespace RubiconConfigurator.UI.Models
{
    internal interface IRubiconVisualObject : INotifyPropertyChanged
    {     
        bool CanMultiSelect { get; }
        Visibility Visibility { get; set; }
        StateContext StateContext { get; }
        string StatusInfo { get; set; }   
        bool IsExpanded { get; set; }
        bool IsSelected { get; set; }
        bool HasChildren { get; }
        bool Connected { get; }
        ContextMenu ContextMenu { get; }
        string Name { get; set; }
        string Hint { get; set; }
        Uri ImgUri { get; set; }
        string Img { set; }
        IDisposable UnSubscriber { get; set; }
        AdditionalParamsManager AdditionalParamsManager { get; }

        /// <summary>
        /// These three match the member shape of IObserver&lt;bool&gt;, though the interface does
        /// not declare it; UnSubscriber holds an IDisposable alongside them.
        /// </summary>
        void OnNext(bool value);
        void OnError(Exception error);
        void OnCompleted();
        void ChangeImg(string uri);
        void UpdateNameInDictionary();
        void ReadConfiguration();
        void WriteConfiguration();
        void ApplyChanges();
        void Save(bool changeState = true);
        IFilepackable GetFile();                //получить док-т конфигурации 
        void GetHelp();
    }
}
