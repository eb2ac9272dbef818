namespace AddInManager
{
   /// <summary>
   /// Do save all data operation
   /// </summary>
   public class SaveCommand : Command
   {
      private DataManager m_dataManager; // reference of the result data
      private RevitIniFileOperator m_fileOperator; // file operator object, read file into memory and write changes to memory into file

      public SaveCommand(DataManager dataManager)
      {
         m_dataManager = dataManager;
         // The operator reads the settings file into the shared data manager when it is built, so
         // building a SaveCommand also shows any missing-file message.
         m_fileOperator = new RevitIniFileOperator(dataManager);
      }

      public override bool Do()
      {
         // Save rewrites both sections from the current data, and Do returns true even when the
         // file was missing.
         m_fileOperator.Save();

         return true;
      }

   }
}
