/*
 * Attribute that tags a class, and through inheritance its subclasses, with a prefab name string.
 */
using System;


namespace InControl
{
	[AttributeUsage( AttributeTargets.Class, Inherited = true )]
	public class SingletonPrefabAttribute : Attribute
	{
		public readonly string Name;

		public SingletonPrefabAttribute( string name )
		{
			Name = name;
		}
	}
}
