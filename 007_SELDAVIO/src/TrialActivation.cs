/*
 * Holds the trial signup form's values and raises PropertyChanged when a property's value changes.
 * Every setter goes through SetField, which compares old and new values with the default equality
 * comparer, stores the value and raises the event with the caller's property name. An equal value
 * returns false and raises nothing. The country defaults to "SE" and the phone prefix to "+46", so
 * those two fields pass the form's emptiness check untouched.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Seldavio
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Seldavio.Toolbox.WorkInProgress;
    using Seldavio.UI.Wpf;

    public sealed class TrialActivation : INotifyPropertyChanged
    {
        private string _firstName;
        private string _lastName;
        private string? _email;
        private string? _phone;
        private string? _company;
        /// <summary>
        /// Both defaults refer to the same country, so an untouched form submits a matching region
        /// and phone prefix.
        /// </summary>
        private string? _countryCode = "SE";
        private string? _countryCodePhone = "+46";
        private string? _product;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [RefactorNote("bra mönster för att hantera implementera INotifyPropertyChanged! fråga: borde inte SetField och OnPropertyChanged ligga i en basklass alt. helper-klass?")]
        private bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            // Setting a value equal to the current one, for example "x" over "x", returns false
            // without an event, so bound listeners are not notified of non-changes.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public string CountryCode
        {
            get => _countryCode!;
            set => SetField(ref _countryCode, value);
        }

        public string FirstName
        {
            get => _firstName;
            set => SetField(ref _firstName, value);
        }


        public string LastName
        {
            get => _lastName;
            set => SetField(ref _lastName, value);
        }

        public string? Email
        {
            get => _email;
            set => SetField(ref _email, value);
        }

        public string? CountryCodePhone
        {
            get => _countryCodePhone!;
            set => SetField(ref _countryCodePhone, value);
        }


        public string? Phone
        {
            get => _phone!;
            set => SetField(ref _phone, value);
        }


        public string? Company
        {
            get => _company;
            set => SetField(ref _company, value);
        }

        public string? Product
        {
            get => _product;
            set => SetField(ref _product, value);
        }
    }
}
