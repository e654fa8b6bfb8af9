/*
 * Writes a DataSet as {"Tables":[...]}, handing each table to DataTableConverter in the set's
 * table order. Table names are not written, so tables are told apart only by position. Reading is
 * not supported.
 */
using System;
using System.Data;
using System.Reflection;
using Newtonsoft.Json;

namespace DotNet.DT_Web.Json
{
	/// <summary>
	/// DataSet的Json转换器
	/// </summary>
	public class DataSetConverter : JsonConverter
	{
		#region JsonConverter 成员

		/// <summary>
		/// 写入Json
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="dataset"></param>
		public override void WriteJson(JsonWriter writer, object dataset, JsonSerializer serializer)
		{
			//获取当前数据集实例
			DataSet set = dataset as DataSet;

			//创建数据表json转换器
			DataTableConverter t = new DataTableConverter();
			//开始写入
			writer.WriteStartObject();

			//准备写入数据表集合信息
			writer.WritePropertyName("Tables");
			//开始写入信息的数据
			writer.WriteStartArray();

			//构建json对象
			foreach (DataTable table in set.Tables)
			{
				//开始写入
				t.WriteJson(writer, table, serializer);
			}

			//结束写入
			writer.WriteEndArray();

			//结束写入
			writer.WriteEndObject();
		}

		/// <summary>
		/// Matches DataSet and typed DataSets derived from it.
		/// </summary>
		public override bool CanConvert(Type valueType)
		{
			return typeof(DataSet).IsAssignableFrom(valueType);
		}

		/// <summary>
		/// Write-only converter: any attempt to deserialize through it throws.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
