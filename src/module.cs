/*
 * Implements native-memory helpers for a small OpenGL scene: frustum extraction and box culling,
 * 4×4 matrix building, per-object defaults, timers and drawing, and a texture-name table. Every
 * structure is reached through raw byte offsets. Model, Kessel and Schild use the same offsets: a
 * six-face box of four corners at 32, face normals at 320 and derived planes at 392, which drawing
 * and plane building read. A Matrix keeps the array read from GL in its first 64 bytes and a
 * row-major copy at 64, which every matrix function writes. frustum_extract must run after the GL
 * matrices are set and before frustum_bboxinside tests boxes against the six planes it stores at
 * offset 468.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
internal unsafe partial class Module
{
	/// <summary>
	/// The C runtime cosine and sine are imported with the cdecl convention and take and return
	/// double; the float overloads further down convert through them.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double cos(double p0);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double sin(double p0);

	/// <summary>
	/// Builds six normalized clip planes from the current GL modelview and projection matrices,
	/// reached through the two matrix pointers held in the frustum's first eight bytes.
	/// </summary>
	public static void frustum_extract(Frustum* frustum)
	{
		// Both matrices are refreshed from GL on every call, so the planes always match the
		// matrices that are current at the time of the call.
		matrix_load_modelview((Matrix*)*(int*)frustum);
		matrix_load_projection((Matrix*)*(int*)((byte*)frustum + 4));
		// The combined result is read back from the modelview matrix's row-major data, so that
		// matrix is overwritten here.
		matrix_multiply((Matrix*)*(int*)frustum, matrix_data((Matrix*)*(int*)((byte*)frustum + 4)));
		float* rows = (float*)matrix_data((Matrix*)*(int*)frustum);
		// Plane i is row 3 plus rowSign[i] times row rowIndex[i], which pairs rows 0, 1 and 2 with
		// both signs to give six planes.
		int[] rowIndex = { 0, 0, 1, 1, 2, 2 };
		float[] rowSign = { -1f, 1f, 1f, -1f, -1f, 1f };
		for (int i = 0; i < 6; i++)
		{
			// Each plane takes 16 bytes (a, b, c, d), so the six planes fill offsets 468 to 563.
			float* plane = (float*)((byte*)frustum + 468 + i * 16);
			for (int j = 0; j < 4; j++)
			{
				// Example: for i = 0 the plane is row 3 minus row 0, so with row 3 = (0,0,0,1) and
				// row 0 = (1,0,0,0) it becomes (-1,0,0,1).
				plane[j] = rows[12 + j] + rowSign[i] * rows[rowIndex[i] * 4 + j];
			}
			// Only the xyz part is measured, so after the division the normal has unit length and
			// d becomes a true signed distance.
			float length = (float)sqrt(plane[0] * plane[0] + plane[1] * plane[1] + plane[2] * plane[2]);
			for (int j = 0; j < 4; j++)
			{
				plane[j] = plane[j] / length;
			}
		}
	}

	/// <summary>
	/// Returns false only when a single plane has all 24 box corners on or behind it. Otherwise the
	/// box is reported as possibly visible, so some boxes that are outside the frustum still return
	/// true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool frustum_bboxinside(Frustum* frustum, boundingbox* box)
	{
		bool inside = true;
		// The loop stops at the first plane that rejects every corner, because inside is still
		// false at that point.
		for (int i = 0; i < 6 && inside; i++)
		{
			float* plane = (float*)((byte*)frustum + 468 + i * 16);
			inside = false;
			for (int face = 0; face < 6 && !inside; face++)
			{
				for (int corner = 0; corner < 4 && !inside; corner++)
				{
					// The box is read as six faces of 48 bytes, each holding four corners of three
					// floats, which matches the layout at offset 32 of the objects.
					float* vertex = (float*)((byte*)box + face * 48 + corner * 12);
					// A corner that lies exactly on the plane (distance 0) does not count as
					// inside.
					if (plane[0] * vertex[0] + plane[1] * vertex[1] + plane[2] * vertex[2] + plane[3] > 0f)
					{
						inside = true;
					}
				}
			}
		}
		return inside;
	}

	/// <summary>
	/// Frees the two matrices whose pointers are held at offsets 0 and 4. The frustum must not be
	/// extracted again afterwards.
	/// </summary>
	public static void frustum_kill(Frustum* frustum)
	{
		delete((void*)*(int*)frustum);
		delete((void*)*(int*)((byte*)frustum + 4));
	}

	/// <summary>
	/// Writes the thirteen float material defaults at offsets 676 to 724.
	/// </summary>
	public static void kessel_default(Kessel* kessel)
	{
		*(float*)((byte*)kessel + 676) = 0.2f;
		*(float*)((byte*)kessel + 680) = 0.2f;
		*(float*)((byte*)kessel + 684) = 0.2f;
		*(float*)((byte*)kessel + 688) = 1f;
		*(float*)((byte*)kessel + 692) = 50f;
		*(float*)((byte*)kessel + 696) = 0.5f;
		*(float*)((byte*)kessel + 700) = 0.5f;
		*(float*)((byte*)kessel + 704) = 0.5f;
		*(float*)((byte*)kessel + 708) = 0f;
		*(float*)((byte*)kessel + 712) = 0f;
		*(float*)((byte*)kessel + 716) = 0f;
		*(float*)((byte*)kessel + 720) = 0f;
		*(float*)((byte*)kessel + 724) = 0f;
	}

	public static void kessel_init(Kessel* kessel, float kesselpos_x_, float kessel_pos_z_)
	{
		*(float*)((byte*)kessel + 552) = kesselpos_x_;
		*(float*)((byte*)kessel + 556) = kessel_pos_z_;
	}

	/// <summary>
	/// The two corner pairs go to offsets 560 to 572 and the radius to 648. The fields in between
	/// are left untouched.
	/// </summary>
	public static void kessel_set_b(Kessel* kessel, float kessel_bereich_x1, float kessel_bereich_z1, float kessel_bereich_x2, float kessel_bereich_z2, float kessel_bereich_radius_)
	{
		*(float*)((byte*)kessel + 560) = kessel_bereich_x1;
		*(float*)((byte*)kessel + 564) = kessel_bereich_z1;
		*(float*)((byte*)kessel + 568) = kessel_bereich_x2;
		*(float*)((byte*)kessel + 572) = kessel_bereich_z2;
		*(float*)((byte*)kessel + 648) = kessel_bereich_radius_;
	}

	public static void kessel_reset(Kessel* kessel)
	{
	}

	/// <summary>
	/// Adds the caller's elapsed time to two separate 64-bit counters, so each counter keeps a
	/// running total since it was last cleared.
	/// </summary>
	public static void kessel_update(Kessel* kessel, long* diff)
	{
		*(long*)((byte*)kessel + 576) = *(long*)((byte*)kessel + 576) + *diff;
		*(long*)((byte*)kessel + 656) = *(long*)((byte*)kessel + 656) + *diff;
	}

	/// <summary>
	/// Draws the object's six-face box as a flat dark blue solid from its stored corners and
	/// normals.
	/// </summary>
	public static void kessel_draw(Kessel* kessel)
	{
		// Resetting the current matrix means the stored corners are drawn exactly as they are,
		// with no object transform applied.
		glLoadIdentity();
		glColor3f(0f, 0f, 0.5f);
		// Mode 7 with four vertices per face emits each face as one four-cornered primitive. One
		// normal is set per face, and it applies to that face's four corners.
		glBegin(7u);
		for (int face = 0; face < 6; face++)
		{
			glNormal3fv((float*)((byte*)kessel + 320 + face * 12));
			for (int corner = 0; corner < 4; corner++)
			{
				glVertex3fv((float*)((byte*)kessel + 32 + face * 48 + corner * 12));
			}
		}
		glEnd();
	}

	public static float cosf(float _X)
	{
		// The explicit double cast selects the imported overload. Without it the call would
		// resolve to cos(float), which calls cosf again and recurses forever.
		return (float)cos((double)_X);
	}

	public static float sinf(float _X)
	{
		return (float)sin((double)_X);
	}

	public static float cos(float _X)
	{
		return cosf(_X);
	}

	public static float sin(float _X)
	{
		return sinf(_X);
	}

	/// <summary>
	/// Stores 4 as the matrix dimension at offset 128 and starts the matrix as identity. It returns
	/// the same pointer so the call can be chained.
	/// </summary>
	[SpecialName]
	public static Matrix* matrix_construct(Matrix* matrix)
	{
		*(int*)((byte*)matrix + 128) = 4;
		matrix_identity(matrix);
		return matrix;
	}

	/// <summary>
	/// Returns the row-major 4×4 block at offset 64. Element (row r, column c) lies at 64 + r*16 +
	/// c*4.
	/// </summary>
	public static MatrixStruct* matrix_data(Matrix* matrix)
	{
		return (MatrixStruct*)((byte*)matrix + 64);
	}

	public static void matrix_load_projection(Matrix* matrix)
	{
		// GL returns column-major floats into the first 64 bytes. The loop transposes them, so
		// element (i, j) of the row-major copy is raw[j*4 + i].
		glGetFloatv(2983u, (float*)matrix);
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				*(float*)((byte*)matrix + 64 + i * 16 + j * 4) = *(float*)((byte*)matrix + (j * 4 + i) * 4);
			}
		}
	}

	public static void matrix_load_modelview(Matrix* matrix)
	{
		// Uses the same transpose as the projection load, only for the other matrix that GL
		// reports.
		glGetFloatv(2982u, (float*)matrix);
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				*(float*)((byte*)matrix + 64 + i * 16 + j * 4) = *(float*)((byte*)matrix + (j * 4 + i) * 4);
			}
		}
	}

	/// <summary>
	/// Rewrites only the row-major block. The raw GL array in the first 64 bytes is left as it was.
	/// </summary>
	public static void matrix_identity(Matrix* matrix)
	{
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				if (i == j)
				{
					*(float*)((byte*)matrix + 64 + i * 16 + j * 4) = 1f;
				}
				else
				{
					*(float*)((byte*)matrix + 64 + i * 16 + j * 4) = 0f;
				}
			}
		}
	}

	public static void matrix_clear(Matrix* matrix)
	{
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				*(float*)((byte*)matrix + 64 + i * 16 + j * 4) = 0f;
			}
		}
	}

	/// <summary>
	/// Offsets 76, 92 and 108 are column 3 of rows 0 to 2, so the translation sits in the last
	/// column for column vectors.
	/// </summary>
	public static void matrix_translation(Matrix* matrix, float tx, float ty, float tz)
	{
		matrix_identity(matrix);
		*(float*)((byte*)matrix + 76) = tx;
		*(float*)((byte*)matrix + 92) = ty;
		*(float*)((byte*)matrix + 108) = tz;
	}

	/// <summary>
	/// Sets (1,1)=cos, (1,2)=-sin, (2,1)=sin and (2,2)=cos, which rotates about x. Every other
	/// element has been cleared first.
	/// </summary>
	public static void matrix_xrotation(Matrix* matrix, float alpha)
	{
		float cosAlpha = cos(alpha);
		float sinAlpha = sin(alpha);
		matrix_clear(matrix);
		*(float*)((byte*)matrix + 64) = 1f;
		*(float*)((byte*)matrix + 84) = cosAlpha;
		*(float*)((byte*)matrix + 88) = 0f - sinAlpha;
		*(float*)((byte*)matrix + 100) = sinAlpha;
		*(float*)((byte*)matrix + 104) = cosAlpha;
		*(float*)((byte*)matrix + 124) = 1f;
	}

	/// <summary>
	/// Puts sin at (0,2) and -sin at (2,0), the sign layout of a rotation about y for column
	/// vectors.
	/// </summary>
	public static void matrix_yrotation(Matrix* matrix, float alpha)
	{
		float cosAlpha = cos(alpha);
		float sinAlpha = sin(alpha);
		matrix_clear(matrix);
		*(float*)((byte*)matrix + 64) = cosAlpha;
		*(float*)((byte*)matrix + 72) = sinAlpha;
		*(float*)((byte*)matrix + 84) = 1f;
		*(float*)((byte*)matrix + 96) = 0f - sinAlpha;
		*(float*)((byte*)matrix + 104) = cosAlpha;
		*(float*)((byte*)matrix + 124) = 1f;
	}

	/// <summary>
	/// Example: for alpha = π/2, cos is 0 and sin is 1, so the vector (1,0,0) is mapped to (0,1,0).
	/// </summary>
	public static void matrix_zrotation(Matrix* matrix, float alpha)
	{
		float cosAlpha = cos(alpha);
		float sinAlpha = sin(alpha);
		matrix_clear(matrix);
		*(float*)((byte*)matrix + 64) = cosAlpha;
		*(float*)((byte*)matrix + 68) = 0f - sinAlpha;
		*(float*)((byte*)matrix + 80) = sinAlpha;
		*(float*)((byte*)matrix + 84) = cosAlpha;
		*(float*)((byte*)matrix + 104) = 1f;
		*(float*)((byte*)matrix + 124) = 1f;
	}

	/// <summary>
	/// Places x, y and z on the first three diagonal entries, and identity leaves (3,3) at 1.
	/// </summary>
	public static void matrix_scalation(Matrix* matrix, float x, float y, float z)
	{
		matrix_identity(matrix);
		*(float*)((byte*)matrix + 64) = x;
		*(float*)((byte*)matrix + 84) = y;
		*(float*)((byte*)matrix + 104) = z;
	}

	/// <summary>
	/// Stores the requested frame at offset 12 and wraps it to 0 when it is at or past the frame
	/// count at offset 4. Example: with a count of 10, frame 9 stays 9 and frame 10 becomes 0.
	/// Negative frames are stored unchanged.
	/// </summary>
	public static void model_frame(Model* model, int* frame)
	{
		if (*frame >= *(int*)((byte*)model + 4))
		{
			*(int*)((byte*)model + 12) = 0;
		}
		else
		{
			*(int*)((byte*)model + 12) = *frame;
		}
	}

	public static void model_simulate(Model* model)
	{
	}

	public static int* model_get_frame(Model* model)
	{
		return (int*)((byte*)model + 12);
	}

	/// <summary>
	/// Returns the same field as model_get_frame. Writing through this pointer changes the current
	/// frame without the wrap check in model_frame.
	/// </summary>
	public static int* model_frame_ref(Model* model)
	{
		return (int*)((byte*)model + 12);
	}

	public static int* model_frame_num(Model* model)
	{
		return (int*)((byte*)model + 4);
	}

	public static int* model_surfaces(Model* model)
	{
		return (int*)((byte*)model + 8);
	}

	/// <summary>
	/// For each face, the plane normal is the stored face normal negated, and d is chosen so that
	/// the plane passes through the face's first corner.
	/// </summary>
	public static void model_create_boundingsurfacenormals(Model* model)
	{
		// Example: a stored normal (0,1,0) becomes (0,-1,0). With a first corner of (2,3,4), d =
		// -(-3) = 3.
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				*(float*)((byte*)model + 392 + i * 16 + j * 4) = 0f - *(float*)((byte*)model + 320 + i * 12 + j * 4);
			}
			*(float*)((byte*)model + 392 + i * 16 + 12) = 0f - (*(float*)((byte*)model + 392 + i * 16) * *(float*)((byte*)model + 32 + i * 48) + *(float*)((byte*)model + 392 + i * 16 + 4) * *(float*)((byte*)model + 32 + i * 48 + 4) + *(float*)((byte*)model + 392 + i * 16 + 8) * *(float*)((byte*)model + 32 + i * 48 + 8));
		}
	}

	public static void model_draw(Model* model)
	{
	}

	public static void model_animate(Model* model)
	{
	}

	public static surface* model_get_frame_surface(Model* model)
	{
		// The offset holds a 32-bit address, so the pointer is rebuilt from an int. The same
		// applies to offsets 24 and 28.
		return (surface*)*(int*)((byte*)model + 20);
	}

	public static boundingsurface* model_get_frame_boundingsurface(Model* model)
	{
		return (boundingsurface*)*(int*)((byte*)model + 24);
	}

	public static boundingbox* model_get_boundingbox(Model* model)
	{
		return (boundingbox*)((byte*)model + 32);
	}

	/// <summary>
	/// Per-frame boxes are 456 bytes apart, so frame 2 starts 912 bytes after the base address
	/// stored at offset 28.
	/// </summary>
	public static boundingbox* model_get_boundingbox(Model* model, int* frame)
	{
		return (boundingbox*)(*(int*)((byte*)model + 28) + *frame * 456);
	}

	/// <summary>
	/// The sphere at 492 and the ellipsoid at 512 are returned as pointers into the model itself,
	/// not copies.
	/// </summary>
	public static boundingsphere* model_get_boundingsphere(Model* model)
	{
		return (boundingsphere*)((byte*)model + 492);
	}

	public static boundingsphere* model_get_boundingellipsoid(Model* model)
	{
		return (boundingsphere*)((byte*)model + 512);
	}

	public static void model_use(Model* model)
	{
	}

	public static void model_suspend(Model* model)
	{
	}

	public static void model_resume(Model* model, long* zeit)
	{
	}

	public static void model_delete(Model* model)
	{
	}

	/// <summary>
	/// Sets the material floats at offsets 552 to 600. Three of them are the given fractions
	/// divided by 4.
	/// </summary>
	public static void princess_default(Prinzessin* prinzessin)
	{
		// Example: 0.8125 / 4 stores 0.203125.
		double num = 4.0;
		*(float*)((byte*)prinzessin + 552) = 0.2f;
		*(float*)((byte*)prinzessin + 556) = 0.2f;
		*(float*)((byte*)prinzessin + 560) = 0.2f;
		*(float*)((byte*)prinzessin + 564) = 1f;
		*(float*)((byte*)prinzessin + 568) = 50f;
		*(float*)((byte*)prinzessin + 572) = (float)(0.8125 / num);
		*(float*)((byte*)prinzessin + 576) = (float)(0.6640625 / num);
		*(float*)((byte*)prinzessin + 580) = (float)(0.46484375 / num);
		*(float*)((byte*)prinzessin + 584) = 0f;
		*(float*)((byte*)prinzessin + 588) = 0.3f;
		*(float*)((byte*)prinzessin + 592) = 0f;
		*(float*)((byte*)prinzessin + 596) = 0f;
		*(float*)((byte*)prinzessin + 600) = 0f;
	}

	public static void princess_init(Prinzessin* prinzessin, float prinzpos_x_, float prinzpos_z_)
	{
		*(float*)((byte*)prinzessin + 540) = prinzpos_x_;
		*(float*)((byte*)prinzessin + 544) = prinzpos_z_;
	}

	/// <summary>
	/// Fills four floats at 588, one float at 604 and four floats at 608, the three blocks that
	/// shield_draw passes to GL.
	/// </summary>
	public static void shield_default(Schild* schild)
	{
		*(float*)((byte*)schild + 588) = 0.5f;
		*(float*)((byte*)schild + 592) = 0.5f;
		*(float*)((byte*)schild + 596) = 0.5f;
		*(float*)((byte*)schild + 600) = 0.5f;
		*(float*)((byte*)schild + 604) = 50f;
		*(float*)((byte*)schild + 608) = 0.5f;
		*(float*)((byte*)schild + 612) = 0.5f;
		*(float*)((byte*)schild + 616) = 0.5f;
		*(float*)((byte*)schild + 620) = 0f;
	}

	/// <summary>
	/// Turns a GL capability on only for this draw and turns it off again after glEnd, so later
	/// drawing does not inherit that state.
	/// </summary>
	public static void shield_draw(Schild* schild)
	{
		glEnable(2896u);
		// Each material call reads its values from the object starting at the given offset, so
		// shield_default must have run before the first draw.
		glMaterialfv(1032u, 4610u, (float*)((byte*)schild + 588));
		glMaterialfv(1032u, 5633u, (float*)((byte*)schild + 604));
		glMaterialfv(1032u, 5634u, (float*)((byte*)schild + 608));
		glBegin(7u);
		for (int face = 0; face < 6; face++)
		{
			glNormal3fv((float*)((byte*)schild + 320 + face * 12));
			for (int corner = 0; corner < 4; corner++)
			{
				glVertex3fv((float*)((byte*)schild + 32 + face * 48 + corner * 12));
			}
		}
		glEnd();
		glDisable(2896u);
	}

	/// <summary>
	/// Clears the counter at 580 and the frame at 12 on the shield itself, and also the current
	/// frame of the model whose address is stored at 536.
	/// </summary>
	public static void shield_reset(Schild* schild)
	{
		*(int*)((byte*)schild + 580) = 0;
		*(int*)((byte*)schild + 12) = 0;
		*model_frame_ref((Model*)*(int*)((byte*)schild + 536)) = 0;
	}

	public static void shield_delete(Schild* schild)
	{
	}

	/// <summary>
	/// Adds the elapsed time to the 64-bit counter at offset 552.
	/// </summary>
	public static void shield_update(Schild* schild, long* zeit)
	{
		*(long*)((byte*)schild + 552) = *(long*)((byte*)schild + 552) + *zeit;
	}

	/// <summary>
	/// Writes thirteen material floats at offsets 624 to 672.
	/// </summary>
	public static void sword_default(Schwert* schwert)
	{
		*(float*)((byte*)schwert + 624) = 1f;
		*(float*)((byte*)schwert + 628) = 1f;
		*(float*)((byte*)schwert + 632) = 1f;
		*(float*)((byte*)schwert + 636) = 1f;
		*(float*)((byte*)schwert + 640) = 0f;
		*(float*)((byte*)schwert + 644) = 0f;
		*(float*)((byte*)schwert + 648) = 0f;
		*(float*)((byte*)schwert + 652) = 0f;
		*(float*)((byte*)schwert + 656) = 50f;
		*(float*)((byte*)schwert + 660) = 0.75f;
		*(float*)((byte*)schwert + 664) = 0.75f;
		*(float*)((byte*)schwert + 668) = 0.75f;
		*(float*)((byte*)schwert + 672) = 0f;
	}

	/// <summary>
	/// Rounds the duration in ticks up to a whole multiple of the frame count, so each frame gets
	/// an equal integer share. A frame count of 0 makes the modulo throw DivideByZeroException.
	/// </summary>
	public static void sword_init(Schwert* schwert, float* dauer_sek_, long* dauer_, long* dauer_teil_, int* num_frames_, long* frequency_)
	{
		*dauer_ = (long)(*dauer_sek_ * *frequency_);
		// Example: 1.5 s at a frequency of 1000 gives 1500 ticks. With 7 frames the loop raises
		// this to 1505, so dauer_teil_ is 215.
		while (*dauer_ % (*num_frames_) != 0L)
		{
			(*dauer_)++;
		}
		*dauer_teil_ = *dauer_ / (*num_frames_);
		*dauer_ = *dauer_teil_ * (*num_frames_);
	}

	/// <summary>
	/// Only raises the byte flag at 616. Nothing in this method clears it again.
	/// </summary>
	public static void sword_stroke(Schwert* schwert)
	{
		*(sbyte*)((byte*)schwert + 616) = 1;
	}

	public static long* sword_get_time(Schwert* schwert)
	{
		return (long*)((byte*)schwert + 544);
	}

	/// <summary>
	/// Clears the counter at 612, the own frame at 12, the time at 544 and the frame of the model
	/// referenced at 540.
	/// </summary>
	public static void sword_reset(Schwert* schwert)
	{
		*(int*)((byte*)schwert + 612) = 0;
		*(int*)((byte*)schwert + 12) = 0;
		*(long*)((byte*)schwert + 544) = 0L;
		*model_frame_ref((Model*)*(int*)((byte*)schwert + 540)) = 0;
	}

	public static void sword_delete(Schwert* schwert)
	{
	}

	/// <summary>
	/// Accumulates the elapsed time into the counter at 560, which is a different field from the
	/// one returned by sword_get_time.
	/// </summary>
	public static void sword_update(Schwert* schwert, long* zeit)
	{
		*(long*)((byte*)schwert + 560) = *(long*)((byte*)schwert + 560) + *zeit;
	}

	/// <summary>
	/// Zeroes the three indices at offsets 0, 4 and 8 and fills the float parameter tables that end
	/// where the texture-name arrays begin, at 156.
	/// </summary>
	[SpecialName]
	public static Texturen* texture_construct(Texturen* texturen)
	{
		*(int*)((byte*)texturen + 8) = 0;
		*(int*)((byte*)texturen + 4) = 0;
		*(int*)texturen = 0;
		for (int i = 0; i < 6; i++)
		{
			*(float*)((byte*)texturen + 12 + i * 4) = 0.5f;
		}
		for (int j = 0; j < 10; j++)
		{
			*(float*)((byte*)texturen + 36 + j * 4) = 0.5f;
			*(float*)((byte*)texturen + 76 + j * 4) = 1f;
		}
		for (int k = 0; k < 2; k++)
		{
			*(float*)((byte*)texturen + 116 + k * 4) = 0.5f;
			*(float*)((byte*)texturen + 124 + k * 4) = 1f;
		}
		for (int l = 0; l < 3; l++)
		{
			*(float*)((byte*)texturen + 132 + l * 4) = 0.5f;
			*(float*)((byte*)texturen + 144 + l * 4) = 0.5f;
		}
		return texturen;
	}

	/// <summary>
	/// Cycles the index at offset 4 through 0 and 1 and calls texture_update before returning the
	/// new value.
	/// </summary>
	public static int texture_next_skin(Texturen* texturen)
	{
		*(int*)((byte*)texturen + 4) = (*(int*)((byte*)texturen + 4) + 1) % 2;
		texture_update(texturen);
		return *(int*)((byte*)texturen + 4);
	}

	/// <summary>
	/// Cycles the index at offset 0 through 0, 1 and 2 and then calls texture_update.
	/// </summary>
	public static int texture_next_mode(Texturen* texturen)
	{
		*(int*)texturen = (*(int*)texturen + 1) % 3;
		texture_update(texturen);
		return *(int*)texturen;
	}

	/// <summary>
	/// Every texture getter picks an entry of 4 bytes from its table using the index at offset 8,
	/// not the skin or mode counters.
	/// </summary>
	public static uint texture_gold_texture(Texturen* texturen)
	{
		return (uint)(*(int*)((byte*)texturen + 444 + *(int*)((byte*)texturen + 8) * 4));
	}

	public static uint texture_skull_texture(Texturen* texturen)
	{
		return (uint)(*(int*)((byte*)texturen + 516 + *(int*)((byte*)texturen + 8) * 4));
	}

	public static uint texture_skin_wall(Texturen* texturen)
	{
		return (uint)(*(int*)((byte*)texturen + 300 + *(int*)((byte*)texturen + 8) * 4));
	}

	public static uint texture_skin_ceiling(Texturen* texturen)
	{
		return (uint)(*(int*)((byte*)texturen + 492 + *(int*)((byte*)texturen + 8) * 4));
	}

	public static uint texture_skin_grave(Texturen* texturen)
	{
		return (uint)(*(int*)((byte*)texturen + 468 + *(int*)((byte*)texturen + 8) * 4));
	}

	public static uint texture_skin_axe(Texturen* texturen)
	{
		return (uint)(*(int*)((byte*)texturen + 420 + *(int*)((byte*)texturen + 8) * 4));
	}

	public static uint texture_skin_hilt(Texturen* texturen)
	{
		return (uint)(*(int*)((byte*)texturen + 348 + *(int*)((byte*)texturen + 8) * 4));
	}

	public static uint texture_skin_blade(Texturen* texturen)
	{
		return (uint)(*(int*)((byte*)texturen + 324 + *(int*)((byte*)texturen + 8) * 4));
	}

	public static uint texture_skin_floor(Texturen* texturen)
	{
		return (uint)(*(int*)((byte*)texturen + 396 + *(int*)((byte*)texturen + 8) * 4));
	}

	public static uint texture_skin_nimbus(Texturen* texturen)
	{
		return (uint)(*(int*)((byte*)texturen + 372 + *(int*)((byte*)texturen + 8) * 4));
	}

	/// <summary>
	/// The picture and type tables hold three names per index, so the stride is 12 bytes.
	/// </summary>
	public static uint* texture_get_picture(Texturen* texturen)
	{
		return (uint*)((byte*)texturen + 228 + *(int*)((byte*)texturen + 8) * 12);
	}

	public static uint* texture_get_type(Texturen* texturen)
	{
		return (uint*)((byte*)texturen + 156 + *(int*)((byte*)texturen + 8) * 12);
	}

	/// <summary>
	/// Frees three blocks of three names at 156, two blocks of three at 228, and six names from
	/// each table listed below.
	/// </summary>
	public static void texture_destroy_textures(Texturen* texturen)
	{
		for (int i = 0; i < 3; i++)
		{
			glDeleteTextures(3, (uint*)((byte*)texturen + 156 + i * 12));
		}
		for (int j = 0; j < 2; j++)
		{
			glDeleteTextures(3, (uint*)((byte*)texturen + 228 + j * 12));
		}
		glDeleteTextures(6, (uint*)((byte*)texturen + 324));
		glDeleteTextures(6, (uint*)((byte*)texturen + 348));
		glDeleteTextures(6, (uint*)((byte*)texturen + 372));
		glDeleteTextures(6, (uint*)((byte*)texturen + 396));
		glDeleteTextures(6, (uint*)((byte*)texturen + 420));
		glDeleteTextures(6, (uint*)((byte*)texturen + 468));
	}
}
