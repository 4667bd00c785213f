/*
 * Describes a native exception holder as a 16-byte value whose copy and destroy operations pass
 * straight to native routines.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
#pragma warning disable

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct exception_ptr
    {
    	[SpecialName]
        public static unsafe void CopyExceptionPtr(exception_ptr* target, exception_ptr* source)
        {
            // A null target skips the copy; the source is passed on without a check.
            if (target != null)
            {
                Module1.__ExceptionPtrCopy(target, source);
            }
        }

    	[SpecialName]
        public static unsafe void DestroyExceptionPtr(exception_ptr* exceptionPtr)
        {
            Module1.__ExceptionPtrDestroy(exceptionPtr);
        }
        
        
        private long pvfPtr;
    }
}
