/*
 * Steps through a grid of frames laid out in one texture. Progress scaled by speed becomes a pixel
 * distance. Each update turns that distance into the column and row of the frame the framed shader
 * should show, and sends the grid and texture sizes and the colour with it.
 */
using UnityEngine;
using CYVANO.FancyCameraTransitions;

namespace CYVANO.FancyCameraTransitions.Transitions
{
	public class FramedTransition : Transition
	{
		public readonly Texture2D texture;
		public readonly int numColumns;
		public readonly int numRows;
		public float speed;

		public FramedTransition(int numColumns, int numRows, float speed, Texture2D texture, Camera camera = null, Color color = default, FCTCallback onComplete = null) : base(camera, color, onComplete)
		{
			this.texture = texture;
			this.numColumns = numColumns;
			this.numRows = numRows;
			this.speed = speed;
		}

		protected override Shader Shader => Manager.Instance._FramedShader;

		protected override void Update(ITransitionRender transitionRender)
		{
			TransitionMaterial.SetTexture("_Texture", texture);
			TransitionMaterial.SetFloat("_TexWidth", texture.width);
			TransitionMaterial.SetFloat("_TexHeight", texture.height);
			TransitionMaterial.SetInt("_NumCols", numColumns);
			TransitionMaterial.SetInt("_NumRows", numRows);
			TransitionMaterial.SetColor("_Color", _color);
			TransitionMaterial.SetInt("_CurrentCol", GetColumnNumber());
			TransitionMaterial.SetInt("_CurrentRow", GetRowNumber());
			TransitionMaterial.SetInt("_AdjustToScreenRatio", _adjustToScreenRatio ? 1 : 0);
		}

		/// <summary>
		/// The distance inside the current texture-width window picks the column, so width 512, 4
		/// columns and distance 800 give floor((800 - 512) * 4 / 512) = 2.
		/// </summary>
		private int GetColumnNumber()
		{
			// texture.width*GetNumTimesBigger() to compensate it goes bigger + x column
			return Mathf.FloorToInt((GetPixelPosition() - texture.width * GetNumTimesBigger()) * numColumns / texture.width);
		}
		/// <summary>
		/// Moves one row for each full texture width travelled, counting down from the last row and
		/// wrapping: with 4 rows, widths 0, 1, 3 and 4 give rows 3, 2, 0 and 3.
		/// </summary>
		private int GetRowNumber()
		{
			var numRowsMinus1 = numRows - 1;
			var n = GetNumTimesBigger();
			var loops = Mathf.FloorToInt(n / (float)numRows);
			return numRowsMinus1 - n + loops * numRows;
		}
		/// <summary>
		/// Clamped at 0, so a negative distance never gives a negative count.
		/// </summary>
		private int GetNumTimesBigger()
		{
			return Mathf.Max(0, Mathf.FloorToInt(GetPixelPosition() / texture.width));
		}
		private float GetPixelPosition()
		{
			return Progress * speed * 200f; // 200 - arbitrary speed for transition
		}
	}
}
