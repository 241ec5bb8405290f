/*
 * Two single-bit masks, bits 28 and 29, mark supported and enabled states.
 */
using System;

namespace Dragon
{
    public class PreDirective
    {
        public const Int32 CFMaskSUPPORTED = 0x10000000;
        public const Int32 CFMaskENABLED = 0x20000000;
    }
}
