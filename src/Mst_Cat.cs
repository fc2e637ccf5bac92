/*
 * A SimpleSQL row with id as the primary key. It holds names and descriptions with _en variants,
 * an image id, a stage number and three condition pattern/value pairs.
 */
using UnityEngine;
using SimpleSQL;

public class Mst_Cat
{
	public Mst_Cat() {
	}
	
	[PrimaryKey]
	public int id 								{ get; set; }
    public string name 								{ get; set; }
    public string name_en 							{ get; set; }
    public int image_id 					{ get; set; }
    public int stage_no 					{ get; set; }
    public int condition_patterns1 					{ get; set; }
    public int condition_patterns1_value 					{ get; set; }
    public int condition_patterns2 					{ get; set; }
    public int condition_patterns2_value 					{ get; set; }
    public int condition_patterns3 					{ get; set; }
    public int condition_patterns3_value 					{ get; set; }
    public string description 							{ get; set; }
    public string description_en 						{ get; set; }
}
