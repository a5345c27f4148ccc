/* Classes that implements some functions used for some vector operations */
using UnityEngine;

namespace EvbeDex.VectorExtensions {
	/// <summary>
	/// Extension methods that build a new Vector2 or Vector3 from the components of a Vector2 or
	/// Vector3 receiver. Each letter after Swizzle names the source component for one output slot,
	/// in order, and 0 puts a literal zero in that slot, so the name spells the result: (1, 2,
	/// 3).SwizzleZ0X() returns (3, 0, 1). The receiver is passed by value and is never changed, and
	/// every call returns a fresh vector.
	/// </summary>
	public static class VectorSwizzle {
		/// <summary>
		/// Vector3 to Vector2 group: sixteen methods, one for every pairing of 0, X, Y and Z.
		/// Swizzle00 reads nothing from its receiver and always yields (0, 0).
		/// </summary>
		public static Vector2 Swizzle00 (this Vector3 original) {
			return new Vector2 (0, 0);
		}
		/// <summary>
		/// A leading 0 moves the picked component into the second slot: (5, 6, 7).Swizzle0X() gives
		/// (0, 5).
		/// </summary>
		public static Vector2 Swizzle0X (this Vector3 original) {
			return new Vector2 (0, original.x);
		}
		public static Vector2 Swizzle0Y (this Vector3 original) {
			return new Vector2 (0, original.y);
		}
		public static Vector2 Swizzle0Z (this Vector3 original) {
			return new Vector2 (0, original.z);
		}
		public static Vector2 SwizzleX0 (this Vector3 original) {
			return new Vector2 (original.x, 0);
		}
		public static Vector2 SwizzleXX (this Vector3 original) {
			return new Vector2 (original.x, original.x);
		}
		/// <summary>
		/// Drops z and keeps x and y in place, the same result as Unity's implicit
		/// Vector3-to-Vector2 conversion: (1, 2, 3) gives (1, 2).
		/// </summary>
		public static Vector2 SwizzleXY (this Vector3 original) {
			return new Vector2 (original.x, original.y);
		}
		/// <summary>
		/// Keeps x and z and discards y, which is height in Unity's Y-up world: (4, 9, 2) gives (4,
		/// 2).
		/// </summary>
		public static Vector2 SwizzleXZ (this Vector3 original) {
			return new Vector2 (original.x, original.z);
		}
		public static Vector2 SwizzleY0 (this Vector3 original) {
			return new Vector2 (original.y, 0);
		}
		/// <summary>
		/// Reversed letters swap the two slots: (1, 2, 3).SwizzleYX() gives (2, 1).
		/// </summary>
		public static Vector2 SwizzleYX (this Vector3 original) {
			return new Vector2 (original.y, original.x);
		}
		public static Vector2 SwizzleYY (this Vector3 original) {
			return new Vector2 (original.y, original.y);
		}
		public static Vector2 SwizzleYZ (this Vector3 original) {
			return new Vector2 (original.y, original.z);
		}
		public static Vector2 SwizzleZ0 (this Vector3 original) {
			return new Vector2 (original.z, 0);
		}
		public static Vector2 SwizzleZX (this Vector3 original) {
			return new Vector2 (original.z, original.x);
		}
		public static Vector2 SwizzleZY (this Vector3 original) {
			return new Vector2 (original.z, original.y);
		}
		/// <summary>
		/// A repeated letter copies one component into both slots: (1, 2, 3).SwizzleZZ() gives (3,
		/// 3).
		/// </summary>
		public static Vector2 SwizzleZZ (this Vector3 original) {
			return new Vector2 (original.z, original.z);
		}
		/// <summary>
		/// Vector3 to Vector3 group: all 64 combinations of four choices per slot. Swizzle000 reads
		/// nothing from its receiver and always returns (0, 0, 0).
		/// </summary>
		public static Vector3 Swizzle000 (this Vector3 original) {
			return new Vector3 (0, 0, 0);
		}
		public static Vector3 Swizzle00X (this Vector3 original) {
			return new Vector3 (0, 0, original.x);
		}
		public static Vector3 Swizzle00Y (this Vector3 original) {
			return new Vector3 (0, 0, original.y);
		}
		public static Vector3 Swizzle00Z (this Vector3 original) {
			return new Vector3 (0, 0, original.z);
		}
		public static Vector3 Swizzle0X0 (this Vector3 original) {
			return new Vector3 (0, original.x, 0);
		}
		public static Vector3 Swizzle0XX (this Vector3 original) {
			return new Vector3 (0, original.x, original.x);
		}
		public static Vector3 Swizzle0XY (this Vector3 original) {
			return new Vector3 (0, original.x, original.y);
		}
		public static Vector3 Swizzle0XZ (this Vector3 original) {
			return new Vector3 (0, original.x, original.z);
		}
		public static Vector3 Swizzle0Y0 (this Vector3 original) {
			return new Vector3 (0, original.y, 0);
		}
		public static Vector3 Swizzle0YX (this Vector3 original) {
			return new Vector3 (0, original.y, original.x);
		}
		public static Vector3 Swizzle0YY (this Vector3 original) {
			return new Vector3 (0, original.y, original.y);
		}
		public static Vector3 Swizzle0YZ (this Vector3 original) {
			return new Vector3 (0, original.y, original.z);
		}
		public static Vector3 Swizzle0Z0 (this Vector3 original) {
			return new Vector3 (0, original.z, 0);
		}
		public static Vector3 Swizzle0ZX (this Vector3 original) {
			return new Vector3 (0, original.z, original.x);
		}
		public static Vector3 Swizzle0ZY (this Vector3 original) {
			return new Vector3 (0, original.z, original.y);
		}
		public static Vector3 Swizzle0ZZ (this Vector3 original) {
			return new Vector3 (0, original.z, original.z);
		}
		/// <summary>
		/// A single letter with two zeros isolates one component in its own slot: (4, 5,
		/// 6).SwizzleX00() gives (4, 0, 0).
		/// </summary>
		public static Vector3 SwizzleX00 (this Vector3 original) {
			return new Vector3 (original.x, 0, 0);
		}
		public static Vector3 SwizzleX0X (this Vector3 original) {
			return new Vector3 (original.x, 0, original.x);
		}
		public static Vector3 SwizzleX0Y (this Vector3 original) {
			return new Vector3 (original.x, 0, original.y);
		}
		public static Vector3 SwizzleX0Z (this Vector3 original) {
			return new Vector3 (original.x, 0, original.z);
		}
		public static Vector3 SwizzleXX0 (this Vector3 original) {
			return new Vector3 (original.x, original.x, 0);
		}
		public static Vector3 SwizzleXXX (this Vector3 original) {
			return new Vector3 (original.x, original.x, original.x);
		}
		public static Vector3 SwizzleXXY (this Vector3 original) {
			return new Vector3 (original.x, original.x, original.y);
		}
		public static Vector3 SwizzleXXZ (this Vector3 original) {
			return new Vector3 (original.x, original.x, original.z);
		}
		/// <summary>
		/// Zeroes z and keeps x and y: (1, 2, 3) gives (1, 2, 0).
		/// </summary>
		public static Vector3 SwizzleXY0 (this Vector3 original) {
			return new Vector3 (original.x, original.y, 0);
		}
		public static Vector3 SwizzleXYX (this Vector3 original) {
			return new Vector3 (original.x, original.y, original.x);
		}
		public static Vector3 SwizzleXYY (this Vector3 original) {
			return new Vector3 (original.x, original.y, original.y);
		}
		/// <summary>
		/// The identity ordering, so the result always equals the receiver.
		/// </summary>
		public static Vector3 SwizzleXYZ (this Vector3 original) {
			return new Vector3 (original.x, original.y, original.z);
		}
		public static Vector3 SwizzleXZ0 (this Vector3 original) {
			return new Vector3 (original.x, original.z, 0);
		}
		public static Vector3 SwizzleXZX (this Vector3 original) {
			return new Vector3 (original.x, original.z, original.x);
		}
		/// <summary>
		/// Exchanges y and z and leaves x alone: (1, 2, 3) gives (1, 3, 2).
		/// </summary>
		public static Vector3 SwizzleXZY (this Vector3 original) {
			return new Vector3 (original.x, original.z, original.y);
		}
		public static Vector3 SwizzleXZZ (this Vector3 original) {
			return new Vector3 (original.x, original.z, original.z);
		}
		public static Vector3 SwizzleY00 (this Vector3 original) {
			return new Vector3 (original.y, 0, 0);
		}
		public static Vector3 SwizzleY0X (this Vector3 original) {
			return new Vector3 (original.y, 0, original.x);
		}
		public static Vector3 SwizzleY0Y (this Vector3 original) {
			return new Vector3 (original.y, 0, original.y);
		}
		public static Vector3 SwizzleY0Z (this Vector3 original) {
			return new Vector3 (original.y, 0, original.z);
		}
		public static Vector3 SwizzleYX0 (this Vector3 original) {
			return new Vector3 (original.y, original.x, 0);
		}
		public static Vector3 SwizzleYXX (this Vector3 original) {
			return new Vector3 (original.y, original.x, original.x);
		}
		public static Vector3 SwizzleYXY (this Vector3 original) {
			return new Vector3 (original.y, original.x, original.y);
		}
		public static Vector3 SwizzleYXZ (this Vector3 original) {
			return new Vector3 (original.y, original.x, original.z);
		}
		public static Vector3 SwizzleYY0 (this Vector3 original) {
			return new Vector3 (original.y, original.y, 0);
		}
		public static Vector3 SwizzleYYX (this Vector3 original) {
			return new Vector3 (original.y, original.y, original.x);
		}
		public static Vector3 SwizzleYYY (this Vector3 original) {
			return new Vector3 (original.y, original.y, original.y);
		}
		public static Vector3 SwizzleYYZ (this Vector3 original) {
			return new Vector3 (original.y, original.y, original.z);
		}
		public static Vector3 SwizzleYZ0 (this Vector3 original) {
			return new Vector3 (original.y, original.z, 0);
		}
		/// <summary>
		/// Rotates the components one place left: (1, 2, 3) gives (2, 3, 1). SwizzleZXY rotates
		/// right, so applying both in turn restores the input.
		/// </summary>
		public static Vector3 SwizzleYZX (this Vector3 original) {
			return new Vector3 (original.y, original.z, original.x);
		}
		public static Vector3 SwizzleYZY (this Vector3 original) {
			return new Vector3 (original.y, original.z, original.y);
		}
		public static Vector3 SwizzleYZZ (this Vector3 original) {
			return new Vector3 (original.y, original.z, original.z);
		}
		public static Vector3 SwizzleZ00 (this Vector3 original) {
			return new Vector3 (original.z, 0, 0);
		}
		public static Vector3 SwizzleZ0X (this Vector3 original) {
			return new Vector3 (original.z, 0, original.x);
		}
		public static Vector3 SwizzleZ0Y (this Vector3 original) {
			return new Vector3 (original.z, 0, original.y);
		}
		public static Vector3 SwizzleZ0Z (this Vector3 original) {
			return new Vector3 (original.z, 0, original.z);
		}
		public static Vector3 SwizzleZX0 (this Vector3 original) {
			return new Vector3 (original.z, original.x, 0);
		}
		public static Vector3 SwizzleZXX (this Vector3 original) {
			return new Vector3 (original.z, original.x, original.x);
		}
		public static Vector3 SwizzleZXY (this Vector3 original) {
			return new Vector3 (original.z, original.x, original.y);
		}
		public static Vector3 SwizzleZXZ (this Vector3 original) {
			return new Vector3 (original.z, original.x, original.z);
		}
		public static Vector3 SwizzleZY0 (this Vector3 original) {
			return new Vector3 (original.z, original.y, 0);
		}
		/// <summary>
		/// Reverses the component order: (1, 2, 3) gives (3, 2, 1).
		/// </summary>
		public static Vector3 SwizzleZYX (this Vector3 original) {
			return new Vector3 (original.z, original.y, original.x);
		}
		public static Vector3 SwizzleZYY (this Vector3 original) {
			return new Vector3 (original.z, original.y, original.y);
		}
		public static Vector3 SwizzleZYZ (this Vector3 original) {
			return new Vector3 (original.z, original.y, original.z);
		}
		public static Vector3 SwizzleZZ0 (this Vector3 original) {
			return new Vector3 (original.z, original.z, 0);
		}
		public static Vector3 SwizzleZZX (this Vector3 original) {
			return new Vector3 (original.z, original.z, original.x);
		}
		public static Vector3 SwizzleZZY (this Vector3 original) {
			return new Vector3 (original.z, original.z, original.y);
		}
		/// <summary>
		/// Fills all three slots with z: (1, 2, 3) gives (3, 3, 3).
		/// </summary>
		public static Vector3 SwizzleZZZ (this Vector3 original) {
			return new Vector3 (original.z, original.z, original.z);
		}
		/// <summary>
		/// Vector2 receiver group: nine Vector2 results built from 0, X and Y. C# matches an
		/// extension receiver only by identity, reference or boxing conversion, never by Unity's
		/// user-defined Vector2/Vector3 conversions. A Vector2 therefore binds only to these
		/// overloads and has no Z letters, and a Vector3 binds only to the overloads above.
		/// </summary>
		public static Vector2 Swizzle00 (this Vector2 original) {
			return new Vector2 (0, 0);
		}
		public static Vector2 Swizzle0X (this Vector2 original) {
			return new Vector2 (0, original.x);
		}
		public static Vector2 Swizzle0Y (this Vector2 original) {
			return new Vector2 (0, original.y);
		}
		public static Vector2 SwizzleX0 (this Vector2 original) {
			return new Vector2 (original.x, 0);
		}
		public static Vector2 SwizzleXX (this Vector2 original) {
			return new Vector2 (original.x, original.x);
		}
		/// <summary>
		/// The identity ordering, so the result always equals the receiver.
		/// </summary>
		public static Vector2 SwizzleXY (this Vector2 original) {
			return new Vector2 (original.x, original.y);
		}
		public static Vector2 SwizzleY0 (this Vector2 original) {
			return new Vector2 (original.y, 0);
		}
		/// <summary>
		/// Swaps the two components: (2, 7) gives (7, 2).
		/// </summary>
		public static Vector2 SwizzleYX (this Vector2 original) {
			return new Vector2 (original.y, original.x);
		}
		public static Vector2 SwizzleYY (this Vector2 original) {
			return new Vector2 (original.y, original.y);
		}
		/// <summary>
		/// Vector2 to Vector3 group: 27 methods from 0, X and Y per slot. Swizzle000 reads nothing
		/// from its receiver and always returns (0, 0, 0).
		/// </summary>
		public static Vector3 Swizzle000 (this Vector2 original) {
			return new Vector3 (0, 0, 0);
		}
		public static Vector3 Swizzle00X (this Vector2 original) {
			return new Vector3 (0, 0, original.x);
		}
		public static Vector3 Swizzle00Y (this Vector2 original) {
			return new Vector3 (0, 0, original.y);
		}
		public static Vector3 Swizzle0X0 (this Vector2 original) {
			return new Vector3 (0, original.x, 0);
		}
		public static Vector3 Swizzle0XX (this Vector2 original) {
			return new Vector3 (0, original.x, original.x);
		}
		public static Vector3 Swizzle0XY (this Vector2 original) {
			return new Vector3 (0, original.x, original.y);
		}
		public static Vector3 Swizzle0Y0 (this Vector2 original) {
			return new Vector3 (0, original.y, 0);
		}
		public static Vector3 Swizzle0YX (this Vector2 original) {
			return new Vector3 (0, original.y, original.x);
		}
		public static Vector3 Swizzle0YY (this Vector2 original) {
			return new Vector3 (0, original.y, original.y);
		}
		public static Vector3 SwizzleX00 (this Vector2 original) {
			return new Vector3 (original.x, 0, 0);
		}
		public static Vector3 SwizzleX0X (this Vector2 original) {
			return new Vector3 (original.x, 0, original.x);
		}
		/// <summary>
		/// Places x and y in the outer slots with a zero between them: (4, 2) gives (4, 0, 2). For
		/// a point whose y is 0, this undoes the Vector3 SwizzleXZ above.
		/// </summary>
		public static Vector3 SwizzleX0Y (this Vector2 original) {
			return new Vector3 (original.x, 0, original.y);
		}
		public static Vector3 SwizzleXX0 (this Vector2 original) {
			return new Vector3 (original.x, original.x, 0);
		}
		public static Vector3 SwizzleXXX (this Vector2 original) {
			return new Vector3 (original.x, original.x, original.x);
		}
		public static Vector3 SwizzleXXY (this Vector2 original) {
			return new Vector3 (original.x, original.x, original.y);
		}
		/// <summary>
		/// Adds a zero z, the same result as Unity's implicit Vector2-to-Vector3 conversion: (1, 2)
		/// gives (1, 2, 0).
		/// </summary>
		public static Vector3 SwizzleXY0 (this Vector2 original) {
			return new Vector3 (original.x, original.y, 0);
		}
		public static Vector3 SwizzleXYX (this Vector2 original) {
			return new Vector3 (original.x, original.y, original.x);
		}
		public static Vector3 SwizzleXYY (this Vector2 original) {
			return new Vector3 (original.x, original.y, original.y);
		}
		public static Vector3 SwizzleY00 (this Vector2 original) {
			return new Vector3 (original.y, 0, 0);
		}
		public static Vector3 SwizzleY0X (this Vector2 original) {
			return new Vector3 (original.y, 0, original.x);
		}
		public static Vector3 SwizzleY0Y (this Vector2 original) {
			return new Vector3 (original.y, 0, original.y);
		}
		public static Vector3 SwizzleYX0 (this Vector2 original) {
			return new Vector3 (original.y, original.x, 0);
		}
		public static Vector3 SwizzleYXX (this Vector2 original) {
			return new Vector3 (original.y, original.x, original.x);
		}
		public static Vector3 SwizzleYXY (this Vector2 original) {
			return new Vector3 (original.y, original.x, original.y);
		}
		public static Vector3 SwizzleYY0 (this Vector2 original) {
			return new Vector3 (original.y, original.y, 0);
		}
		public static Vector3 SwizzleYYX (this Vector2 original) {
			return new Vector3 (original.y, original.y, original.x);
		}
		/// <summary>
		/// Fills all three slots with y: (5, 8) gives (8, 8, 8).
		/// </summary>
		public static Vector3 SwizzleYYY (this Vector2 original) {
			return new Vector3 (original.y, original.y, original.y);
		}
	}
}
