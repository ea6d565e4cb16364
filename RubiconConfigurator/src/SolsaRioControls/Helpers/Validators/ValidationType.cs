/*
 * Two kinds of validation, digits or strings.
 */
using System;

namespace SolsaRioControls.Helpers.Validators
{
    public enum ValidationType
    {
        Digit,
        String,
    }
}
