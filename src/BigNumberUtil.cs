// 大きな数の表示: 10000未満はそのまま、以上は千毎の単位と小数2桁 (1e300まで)
public static class BigNumberUtil {

	static string[] unit = {"", "K", "M", "B", "T"};

	public static string ToBigNumber(string digits){
		if(digits.Length < 5){
			return digits;
		}
		// For example, "1234567" has length 7, giving step 2, head 1 and "1.23M"; any digits after
		// the two decimals are cut off, not rounded.
		int step = (digits.Length - 1) / 3;
		int head = digits.Length - step * 3;
		string u;
		if(step < unit.Length){
			u = unit[step];
		}else{
			// Tの後は aa, ab ... az, ba ...
			u = "" + (char)('a' + (step - 5) / 26) + (char)('a' + (step - 5) % 26);
		}
		return digits.Substring(0, head) + "." + digits.Substring(head, 2) + u;
	}
}
