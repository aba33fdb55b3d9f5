using System;
namespace torrelio{
	/// <summary>
	/// 数値計算に関するユーティリティクラス
	/// </summary>
	public abstract class MathUtil{
		
		/// <summary>
		/// 指定した値の指定桁未満を切り捨てる
		/// ExcelのROUNDDOWNと同様の処理
		/// </summary>
		/// <param name="iValue">切り捨て対象の値</param>
		/// <param name="iPow">切り捨てを行う桁</param>
		/// <returns>切り捨て後の値</returns>
		public static decimal truncValue(decimal iValue,decimal iPow){
		
			// Truncates toward zero at 1/iPow: with iPow 100, 1.239 gives 1.23 and -1.239 gives
			// -1.23. iPow 0 throws.
			if(iValue < 0){
				return Math.Ceiling(iValue*iPow) / iPow;
			}
			else{
				return Math.Floor(iValue*iPow) / iPow;
			}
		}

		/// <summary>
		/// 指定した値の指定桁未満を切り上げる
		/// ExcelのROUNDUPと同様の処理
		/// </summary>
		/// <param name="iValue">切り上げ対象の値</param>
		/// <param name="iPow">切り上げを行う桁</param>
		/// <returns>切り上げ後の値</returns>
		public static decimal ceilValue(decimal iValue,decimal iPow){
		
			// Rounds away from zero: with iPow 100, 1.231 gives 1.24 and -1.231 gives -1.24.
			if(iValue < 0){
				return Math.Floor(iValue*iPow) / iPow;
			}
			else{
				return Math.Ceiling(iValue*iPow) / iPow;
			}
		}
	}
}
