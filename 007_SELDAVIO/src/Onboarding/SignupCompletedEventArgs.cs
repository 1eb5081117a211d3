/*
 * Event data holding the string a completed signup was onboarded to.
 */
using System;

namespace Seldavio.Onboarding;

public sealed class SignupCompletedEventArgs : EventArgs
{
    public SignupCompletedEventArgs(string onboardedTo)
    {
        OnboardedTo = onboardedTo;
    }

    public string OnboardedTo { get; }
}
