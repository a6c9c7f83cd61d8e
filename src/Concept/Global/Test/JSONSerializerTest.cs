/*
 * A Unity play-mode test that loads its own scene through BaseLoadSceneForTest and takes
 * IJSONSerializer from the loaded context. It serializes an int, a float, a string, an int array,
 * a string list and a small class, then deserializes each result and checks that the values come
 * back equal.
 */
using System.Collections;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.Test {
    public class JSONSerializerTest : BaseLoadSceneForTest {
		#region Protected Methods

		/// <summary>
		/// The base class loads the scene with this name in LoadScene.
		/// </summary>
		protected override string SceneName => "JSONSerializerTestScene";

		#endregion
		#region Public Methods

		[UnityTest]
		public IEnumerator Serialization_works_properly() {
			// The scene must finish loading before the serializer is requested from context.
			yield return this.LoadScene();

			var serializer = context.GetBean<IJSONSerializer>();

			int intval = 256;
			float floatval = 3.14159f;
			string stringval = "Nothing personal, just serialization...";
			int[] intArr = { 10, 25, 95, 132472 };
			string[] strArr = { "one", "Two", "ABRA", "kadabra" };
			// The list is created with capacity 10 but holds four items. The equality check
			// compares only the contents.
			var strList = new System.Collections.Generic.List<string>(10);
			strList.AddRange(strArr);
			var primitive = new SerializerTestPrimitive(10, "Pepper");

			string s_int = serializer.Serialize(intval);
			string s_float = serializer.Serialize(floatval);
			string s_string = serializer.Serialize(stringval);
			string s_intArr = serializer.Serialize(intArr);
			string s_strList = serializer.Serialize(strList);
			string s_primitive = serializer.Serialize(primitive);

			int restoredIntval = serializer.Deserialize<int>(s_int);
			// Also tests the untyped Deserialize, which must return an object that unboxes to int.
			var restoredInt2 = (int)serializer.Deserialize(s_int);
			float restoredFloatval = serializer.Deserialize<float>(s_float);
			string restoredStringval = serializer.Deserialize<string>(s_string);
			int[] restoredIntArr = serializer.Deserialize<int[]>(s_intArr);
			var restoredStrList = serializer.Deserialize<System.Collections.Generic.List<string>>(s_strList);
			var restoredPrimitive = serializer.Deserialize<SerializerTestPrimitive>(s_primitive);

			Assert.That(restoredIntval, Is.EqualTo(intval));
			Assert.That(restoredInt2, Is.EqualTo(intval));
			// Uses exact equality, so the float must survive the round trip bit for bit.
			Assert.That(restoredFloatval, Is.EqualTo(floatval));
			Assert.That(restoredStringval, Is.EqualTo(stringval));

			Assert.That(restoredIntArr, Is.EqualTo(intArr));
			// Checks a single element in addition to the whole-array comparison above.
			Assert.That(restoredIntArr[1],Is.EqualTo(25));

			Assert.That(restoredStrList, Is.EqualTo(strList));
			Assert.That(restoredStrList[2],Is.EqualTo("ABRA"));

			Assert.That(restoredPrimitive.Index, Is.EqualTo(primitive.Index));
			Assert.That(restoredPrimitive.Name, Is.EqualTo(primitive.Name));
		}

		#endregion

		#region Nested Types

		/// <summary>
		/// A test type with one int field and one string field, used to check that a class
		/// round-trips field by field.
		/// </summary>
		private class SerializerTestPrimitive {
			#region Constructors

			public SerializerTestPrimitive() { }

			public SerializerTestPrimitive(int index, string name) {
				this.Index = index;
				this.Name = name;
			}

			#endregion

			#region Public Fields

			/// <summary>
			/// These are the two public fields the final assertions compare.
			/// </summary>
			public int Index;
			public string Name;

			#endregion
		}

		#endregion
	}
}
