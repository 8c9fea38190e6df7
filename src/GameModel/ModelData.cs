using LitJson;

namespace GameModel
{
    /// <summary>
    /// Base of every model held by ModelLayer. The layer creates each model, calls Initialize once
    /// (models add their Messenger listeners there), routes JSON notices to UpdateData, and calls
    /// Destroy when it is torn down. Clear drops the data a model holds.
    /// </summary>
    public class ModelData
    {
        /// <summary>
        /// Called once by ModelLayer after every model exists. Returns false if the model could not
        /// be set up.
        /// </summary>
        public virtual bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// Undoes Initialize: models remove their listeners here.
        /// </summary>
        public virtual void Finalized()
        {
        }

        /// <summary>
        /// Drops the data held by the model.
        /// </summary>
        public virtual void Clear()
        {
        }

        /// <summary>
        /// Fills the model from a JSON notice (ModelLayer.UpdateCollection).
        /// </summary>
        public virtual void UpdateData(JsonData data)
        {
        }

        /// <summary>
        /// Rebuilds the model's state from what it has stored.
        /// </summary>
        public virtual void Deserialize()
        {
        }

        /// <summary>
        /// Called by ModelLayer when the layer goes away; runs Finalized.
        /// </summary>
        public virtual void Destroy()
        {
            Finalized();
        }
    }
}
