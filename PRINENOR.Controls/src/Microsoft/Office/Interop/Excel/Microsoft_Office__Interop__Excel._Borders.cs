/*
 * Declares only the Excel Borders members this code uses, LineStyle and Weight, as a late-bound
 * COM dispatch interface whose values travel as VARIANT objects.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
	/// <summary>
	/// InterfaceType(2) means IDispatch only, so each call is made by its DispId. TypeIdentifier
	/// and the GUID let type equivalence match this declaration with Excel's Borders type.
	/// </summary>
	[TypeIdentifier("00020855-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.Borders")]
	[Guid("00020855-0000-0000-C000-000000000046")]
	[ComImport]
	[DefaultMember("_Default")]
	[InterfaceType(2)]
	public interface Borders : IEnumerable
	{
		[DispId(119)]
		object LineStyle
		{
			[DispId(119)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[DispId(119)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;
		}

		[DispId(120)]
		object Weight
		{
			[DispId(120)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[DispId(120)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;
		}
	}
}
