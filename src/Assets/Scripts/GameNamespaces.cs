// namespaces that some files import but nothing declares
namespace GameData {}
namespace GameModule {}
namespace SystemInterface {}
namespace Hermes {}
