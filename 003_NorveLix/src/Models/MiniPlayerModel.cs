/*
 * Keeps one shared MiniPlayerModel, created on the first request, so every caller of
 * GetMiniPlayerModel reads and sets the same IsVisible flag.
 */
namespace NorveLix.Models
{
    public class MiniPlayerModel
    {
        public bool IsVisible { get; set; }

        private static MiniPlayerModel miniplayerModel;

        public static MiniPlayerModel GetMiniPlayerModel()
        {
            if (MiniPlayerModel.miniplayerModel == null)
            {
                miniplayerModel = new MiniPlayerModel();
            }

            return miniplayerModel;
        }
    }

}
