/*
 * Json.NET converter that writes a DataRow as one object, with the column names as property names
 * and the values in column order. Each value is serialized by a fresh JsonSerializer, not the one
 * passed in. It only writes; reading throws NotSupportedException.
 */
using System;
using System.Reflection;
using System.Data;
using Newtonsoft.Json;

namespace DotNet.DT_Web.Json
{
	/// <summary>
	/// DataRow的Json转换器
	/// </summary>
	public class DataRowConverter : JsonConverter
	{
		#region JsonConverter 成员

		/// <summary>
		/// 写入Json
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="dataRow"></param>
		public override void WriteJson(JsonWriter writer, object dataRow, JsonSerializer serializer)
		{
			//获取当前写入对象的实例
			DataRow row = dataRow as DataRow;
			//创建json序列器实例
			JsonSerializer s = new JsonSerializer();
			
			//开始写入
			writer.WriteStartObject();

			//按照子列为单位来构建json对象
			foreach (DataColumn column in row.Table.Columns)
			{
				//输出列名
				writer.WritePropertyName(column.ColumnName);

				//输出列值（此处使用json序列器直接输出，使得日期类型能够正常序列化）
				s.Serialize(writer, row[column]);
			}

			//结束写入
			writer.WriteEndObject();
		}

		/// <summary>
		/// Accepts DataRow and any type derived from it.
		/// </summary>
		public override bool CanConvert(Type valueType)
		{
			return typeof(DataRow).IsAssignableFrom(valueType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
