/*
 * Internal load and save contract, where IsLoaded is get-only and IsCanceled can be set by
 * callers.
 */
namespace TALRORO.WindowsPhoneDataEntities.MOD
{
   internal interface IDataView
    {
       void LoadData();
       void SaveData();
       bool IsCanceled { get; set; }
       bool IsLoaded { get; }
    }
}
