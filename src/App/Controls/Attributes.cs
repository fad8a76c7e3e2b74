using System;
using System.Runtime.CompilerServices;

namespace App.Controls
{
	/// <summary>
	/// Marks a type.
	/// </summary>
	[Obfuscation]
	internal sealed class Obfuscation : Attribute
	{
		/// <summary>
		/// Initializes this <see cref="Obfuscation"/> instance.
		/// </summary>
		public Obfuscation()
		{ }
	}

	/// <summary>
	/// Encapsulates various neutral informations about the assembly.
	/// </summary>
	internal class AssemblyInfoAttribute : Attribute
	{
		/// <summary>
		/// Initializes this <see cref="AssemblyInfoAttribute"/> instance.
		/// </summary>
		/// <param name="data"></param>
		public AssemblyInfoAttribute(string data)
		{ }
	}

	/// <summary>
	/// Carries a version number for a module.
	/// </summary>
	[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
	[Obfuscation]
	internal sealed class ModuleVersionAttribute : Attribute
	{
		/// <summary>
		/// Gets the version number.
		/// </summary>
		public readonly int Version;

		/// <summary>
		/// Initializes this <see cref="ModuleVersionAttribute"/> instance.
		/// </summary>
		/// <param name="version">
		/// The version number.
		/// </param>
		public ModuleVersionAttribute(int version)
		{
			// Set once here and read back through this public readonly field. AttributeUsage
			// allows at most one instance per module, and it is not inherited.
			Version = version;
		}
	}
}
