/*
 * Marks a segment on one field that leads to another field.
 */
using UnityEngine;

using Jalriren.VO;

namespace Jalriren.VO
{
	public class FieldMigrationPointVO
	{
		public Vector2 from_start_pos;
		public Vector2 from_end_pos;
		public string to_field_name;
		public int to_field_id;
	}
}
