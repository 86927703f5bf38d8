/*
 * Main T0TS window that keeps an IsPin flag in step with the T0TS_Pin system parameter. On load it
 * reads the stored value, and each change of IsPin writes it back as "1" or "0" through WHelper.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    class T0TSMainWindow : T0TSBaseWindow
    {
        public bool IsPin
        {
            get
            {
                return (bool)GetValue(IsPinProperty);
            }
            set
            {
                SetValue(IsPinProperty, value);
            }
        }
        public static readonly DependencyProperty IsPinProperty;
        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is T0TSMainWindow view)
            {
                view.PropertyChangedCallback(e);
            }
        }
        static T0TSMainWindow()
        {
            // The default is false. The static callback forwards changes to the matching window
            // instance.
            IsPinProperty = DependencyProperty.Register("IsPin", typeof(bool), typeof(T0TSMainWindow), new PropertyMetadata(false, PropertyChangedCallback));
        }

        public T0TSMainWindow() : base()
        {
            Style = (Style)(Application.Current.Resources["_T0TSMainWindow"]);
            Loaded += T0TSMainWindow_Loaded;
        }

        private void T0TSMainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // A missing parameter or any value other than "1" gives false. WPF calls the change
            // callback only when the value differs, so loading false over the default saves
            // nothing, while loading true saves "1" back.
            IsPin = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey(SettingConst.T0TS_Pin) ? GlobalHelper.GetInstance().GlobalSystemParam[SettingConst.T0TS_Pin] == "1" : false;
        }

        private void PropertyChangedCallback(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == IsPinProperty)
            {
                List<SystemParamValueField> infos = new List<SystemParamValueField>();
                WHelper.AddToSaveSystemParamValueField(infos, SettingConst.T0TS_Pin, IsPin ? "1" : "0");
                WHelper.SaveSystemParamValueField(infos);
            }
        }
    }
}
