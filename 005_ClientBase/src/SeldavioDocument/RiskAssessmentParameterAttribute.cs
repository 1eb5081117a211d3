/*
 * Marks properties as risk-assessment parameters; the attribute carries no data.
 */
using System;

namespace Seldavio.Document.Model.SeldavioDocument
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RiskAssessmentParameterAttribute : System.Attribute
    {
    }
}
