/*
 * Three checkbox states as flag values; Indeterminate (3) equals Unchecked | Checked.
 */
using System;

namespace syteren
{
    [Flags]
    public enum CheckBoxState
    {
        Unchecked = 1,
        Checked = 2,
        Indeterminate = 3
    }
}
