using System;
using System.Runtime.InteropServices;

namespace DigitalSignature
{
	#region Inner classes

	[StructLayout(LayoutKind.Sequential,CharSet=CharSet.Ansi)]
	internal struct GS_Revision 
	{
		[MarshalAs(UnmanagedType.LPStr)]
		public IntPtr strProduct;
		[MarshalAs(UnmanagedType.LPStr)]
		public IntPtr strCopyright;
		public int intRevision;
		public int intRevisionDate;
	}

	/// <summary>
	/// Information about GhostScript DLL.
	/// </summary>
	public struct GhostScriptRevision 
	{
		/// <summary>
		/// Gets or sets product information.
		/// </summary>
		public string ProductInformation;

		/// <summary>
		/// Gets or sets copyright informations.
		/// </summary>
		public string CopyrightInformations;

		/// <summary>
		/// Gets or sets revision number in format major.minor. 
		/// </summary>
		public int intRevision;

		/// <summary>
		/// Gets or sets revision date.
		/// </summary>
		public int intRevisionDate;
	}

    //##########################delegate method##########################
    // Value Returned	Action
    // Number of Characters read	    The function returns the number of characters read. It should return 0 to indicate an End of File condition and a negative value to indicate an Error condition.
    // Number of Characters written	The function returns the number of Characters actually written. It should return 0 to indicate an End of File condition and a negative value to indicate an Error condition
    // 0	                            If flush was not ned, it return zeroType
    // EOF	                            If flush failed EOF is returned.
    // 0	                            If Ghostscript wants sync to fail.
    // any	                            If Ghostscript merely uses this as a result of calling a function that in turns pass through to a stream which can return EOF this should be returned. fileposition code MUST usually use fseek() to determine the position. EOF with an errno of ESPIPE indicates that this is a non-seekable device.
    // TRUE for char available	    If a char is available. If Ghostscript wants a return.
    // 0	                            If no char or error.If Ghostscript wants a return.

    /// <summary>
    /// Delegate method used when Ghostscript requests data in with calling a function that itself in turn passes through to a stream which was writen by input_stdio or input_file. When the stream is closed it will close the file.
    /// </summary>
    /// <param name="handle">a handle unique to GS instance.</param>
    /// <param name="strptr">the address of a buffer</param>
    /// <param name="count">the quantity of chars pointed to by pointer</param>
    /// <returns>Number of Characters read; number of Characters written; if flush was not ned, it return zero; if flush failed EOF is returned; if Ghostscript wants sync to fail, return zero; any if Ghostscript merely uses this as a result of calling a function that in turns pass through to a stream which can return EOF this should be returned</returns>
    public delegate int StdioCallBack(IntPtr handle, IntPtr strptr, int count);

	#endregion

}
