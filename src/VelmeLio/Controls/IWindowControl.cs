using System;
using System.Windows;
using System.Windows.Controls;
using VelmeLio.Converters;

namespace VelmeLio.Controls
{
    public enum ControlStep
    {
        Forward, 
        Back
    }

    public interface IWindowControl
    {
		//эти поля показывают какие кнопки нужно делать активными\неактивными
        bool IsCanCancelButton { get; }
        bool IsCanFinishButton { get; }

        //визуальное состояние кнопок - enable\disable
        bool IsReadyCancel { get; }
        bool IsReadyFinish { get; }
		
        string CancelButtonTitle { get; } //название кнопки
        string FinishButtonTitle { get; } //название кнопки
        MainButtonStyle CancelButtonStyle { get; } //стиль кнопки
        MainButtonStyle FinishButtonStyle { get; } //стиль кнопки

        /// <summary>
        /// Заполнение контрола данными и возможность отменить при необходимости
        /// </summary>
        /// <param name="data">данные из предыдущего контрола</param>
        /// <returns>переходить ли далее</returns>
        bool Initialize(ControlData data);


        /// <summary>
        /// Чем заканчивается контрол при нажатии кнопки далее
        /// </summary>
        /// <returns>Данные на поледний контрол значение null идет на последний UserControl </returns>
        ControlData Finish();

        /// <summary>
        /// Действия при нажатии кнопки "назад"
        /// </summary>
        /// <returns>Данные от первого контрола</returns>
        ControlData Cancel();
		
        //фоновая часть - если определенный контрол ее не использует то должен возвращать значение null. Если window footer обязателен то в описателе окна делать его не null
        UserControl FooterControl { get; }


        event Action StateUpdate;
    }
}
