/*
 * Accumulates violations of one type into a count with summed penalty and fine. It also holds the
 * text shown before and after the count. The constructor seeds the summary from the first
 * violation, and Add merges further ones.
 */
using UnityEngine;

public class ViolationSummary
{
	public ViolationType type;
	public int count;
	public float penalty;
	public float fine;
	public string preNumberText;
	public string postNumberText;
	
	public ViolationSummary(Violation v){
		this.type = v.type;
		this.count = 1;
		this.penalty = v.penalty;
		this.fine = v.fine;
		GetText(v, out preNumberText, out postNumberText);
	}
	
	/// <summary>
	/// Types not listed keep the "Error:" and "unknown violations" defaults.
	/// </summary>
	static void GetText(Violation v,  out string pre, out string post){
		pre = "Error:";
		post = "unknown violations";
		switch (v.type) {
			case ViolationType.zebra:
				pre = "Je reed";
				post = "gevaarlijk over het zebrapad";
				break;
			case ViolationType.redLight:
				pre = "Je reed";
				post = "door rood";
				break;
			case ViolationType.directions:
				pre = "Je gaf";
				post = "geen richting aan";
				break;
			case ViolationType.speeding:
				pre = "Je bent";
				post = "geflitst met te hoge snelheid";
				break;
			case ViolationType.speedingHidden:
				pre = "De mobiele brigade heeft je";
				post = "geflitst";
				break;
			case ViolationType.damage:
				pre = "Je hebt";
				post = "blikschade veroorzaakt";
				break;
			case ViolationType.rightOvertake:
				pre = "Je hebt";
				post = "rechts ingehaald";
				break;
			case ViolationType.bonus:
				// A bonus whose penalty equals minus cleanSheetBonus gets the clean-drive text.
				// Every other bonus gets the quiz text, with no post text.
				if(v.penalty == -GameOver.cleanSheetBonus)
					pre = "Je hebt foutloos gereden!";
				else
					pre = "Je had de kennisvraag goed!";
				post = string.Empty;
				break;
			default:
				break;
		}
	}
	
	public void Add(Violation v){
		// A violation of a different type is ignored without error.
		if(type == v.type){
			count++;
			penalty += v.penalty;
			fine += v.fine;
		}
	}
}
