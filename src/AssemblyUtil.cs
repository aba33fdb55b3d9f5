/*
 * Loads a DLL from the folder of the running assembly and creates an object of a named type inside
 * it by reflection. The shorter overloads fill in defaults: the class id doubles as the DLL name,
 * and the namespace prefix is "torrelio.".
 */
using System;
using System.IO;
using System.Reflection;

namespace torrelio
{
	/// <summary>
	/// Assemblyに関するユーティリティメソッド群
	/// </summary>
	public class AssemblyUtil
	{

		#region　静的コンストラクタ
		static AssemblyUtil()
		{
		}
		#endregion

		#region createInstance()メソッド　　----　インスタンス生成を行います  ----
		public static object createInstance(String classId)
		{
			// With one argument, "Foo" loads Foo.dll from the application folder and creates
			// torrelio.Foo.
			return createInstance(classId, classId);
		}
		public static object createInstance(String assemblyId, String classId)
		{
			return createInstance(assemblyId, "torrelio.", classId);
		}

		public static object createInstance(String assemblyId, String nsId, String classId)
		{
			string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + assemblyId + ".dll";

			System.Reflection.Assembly assembly =
				System.Reflection.Assembly.LoadFrom(path);

			// The namespace and class id are joined with no separator, so nsId must end with a
			// dot.
			return Activator.CreateInstance(assembly.GetType(nsId + classId));
		}
		#endregion

	}
}
