/*
 * Writes a DataTable as {"Rows":[...]}, with each row written by DataRowConverter in table order.
 * Column types and the table name are not written, and an empty table gives {"Rows":[]}. Reading
 * is not supported.
 */
using System;
using System.Data;
using System.Reflection;
using Newtonsoft.Json;

namespace DotNet.DT_Web.Json
{
	/// <summary>
	/// DataTable的Json转换器
	/// </summary>
	public class DataTableConverter : JsonConverter
	{
		#region JsonConverter 成员

		/// <summary>
		/// 写入Json
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="dataTable"></param>
		public override void WriteJson(JsonWriter writer, object dataTable, JsonSerializer serializer)
		{
			//获取当前数据表实例
			DataTable table = dataTable as DataTable;

			//创建数据行的json序列化器
			DataRowConverter r = new DataRowConverter();

			//开始写入
			writer.WriteStartObject();

			//准备写入数据表的数行数据
			writer.WritePropertyName("Rows");
			//开始写入数行数据
			writer.WriteStartArray();

			//构建json对象
			foreach (DataRow row in table.Rows)
			{
				//开始写入数据
				r.WriteJson(writer, row, serializer);
			}

			//结束写入数行数据
			writer.WriteEndArray();
			//结束写入
			writer.WriteEndObject();
		}

		/// <summary>
		/// Matches DataTable and any type derived from it.
		/// </summary>
		public override bool CanConvert(Type valueType)
		{
			return typeof(DataTable).IsAssignableFrom(valueType);
		}

		/// <summary>
		/// Throws on any read, so this converter must not be used where JSON is deserialized into
		/// tables.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
