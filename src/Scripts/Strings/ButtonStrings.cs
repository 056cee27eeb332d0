/*
 * Lazily created single StringResourceInterpreter that reads the Dialog string file for the system
 * language.
 */
using UnityEngine;

namespace Scripts.Strings {
	public class ButtonStrings : StringResourceInterpreter {
		
		
		private static ButtonStrings instance;
		
		
		private ButtonStrings () : base("Dialog") {
		}
		
		public static ButtonStrings GetInstance () {
			if(instance == null) {
				instance = new ButtonStrings();
			}
			return instance;
		}
	}
}
